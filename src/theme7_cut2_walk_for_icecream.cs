/*
 * Drives the walk-to-ice-cream cutscene through ten states run from Update. Cheddar starts left of
 * the view and catches up with the scrolling camera, walks for walkDuration, and then the
 * ice-cream scene is placed ahead on the road while both move on until the camera passes it. After
 * a voice ends, the camera zooms in and three ice creams are shown one at a time with voice clips.
 * The camera then zooms back out to the size and position saved before zooming, and a comics clip
 * plays. When the states run out, it enables theme7_activity17_parallax_and_bears on the same
 * object.
 */
using UnityEngine;
using Holoville.HOTween;

public class theme7_cut2_walk_for_icecream : MonoBehaviour {
    /// <summary>
    /// Speed shared by the parallaxers, cheddar and the camera, in world units per second.
    /// </summary>
    public float moveSpeedInMeters;

    /// <summary>
    /// Road surface height, written by theme7_cut1_chedder_incoming before this component is
    /// enabled; the bottoms of cheddar and of the scene rest on it.
    /// </summary>
    public float roadY;
    public float walkDuration;

    /// <summary>
    /// Orthographic size reached at the end of ZOOM_CAMERA.
    /// </summary>
    public float zoomSizeGame;
    public float zoomDuration;
    /// <summary>
    /// Minimum time each ice cream stays shown; the voice clip's length wins if it is longer.
    /// </summary>
    public float betweenIceCreamDuration;
    public float finalDuration;


    public GameObject chedderWalking;
    public GameObject seller;
    public GameObject chedderIceCream;

    public GameObject holeObject;
    public GameObject icecreameScene;
    public GameObject icecreamZoomed;

    public GameObject textObject;
    public GameObject iceCreamRight;
    public GameObject iceCreamLeft;
    public GameObject iceCreamCenter;

    public GameObject tentNoCenter;
    public GameObject iceCreamTent;

    public GameObject comicsPrefab;

    /// <summary>
    /// Becomes true once cheddar's left edge has entered the view during GOTO_CAMERA.
    /// </summary>
    private bool chedderInCamera; 

    state_processor states;
    comics_player player;

    GameObject firstInvisibleHill;

    void Start () {
        foreach (parallaxer parallax in gameObject.GetComponents<parallaxer>())
        {
            parallax.moveSpeedInMeters = moveSpeedInMeters;
        }
       

        chedderWalking.SetActive(true);
        // Cheddar's right edge starts a quarter view width beyond the left edge of the view, with
        // his bottom on roadY; e.g. camera x 0, view width 16 and half width 1 give x -13.
        chedderWalking.transform.position = new Vector3
        (
            Camera.main.transform.position.x - camera_utils.getCameraWidth() * 0.75f - GameObjectExtensions.GetRendererBounds(chedderWalking).extents.x,
            roadY + GameObjectExtensions.GetRendererBounds(chedderWalking).extents.y, 
            chedderWalking.transform.position.z
        );

        iceCreamTent.transform.position += new Vector3(0, -1.0f * 0.1f);

        chedderInCamera = false;
        // Doubled walk animation speed while cheddar catches up; it is reset to 1 once he is in
        // view.
        chedderWalking.GetComponent<Animator>().speed = 2.0f;
        

        states = new state_processor();
        states.addState("GOTO_CAMERA");
        states.addState("WALK");
        states.addState("GOTO_ICECREAM");
        states.addState("MOVE_CAMERA");
        states.addState("ZOOM_CAMERA");
        states.addState("SHOW_LEFT");
        states.addState("SHOW_RIGHT");
        states.addState("SHOW_CENTER");
        states.addState("ZOOM_OUT");
        states.addState("WAIT_FINAL");
    }

    /// <summary>
    /// Camera size and position captured in MOVE_CAMERA; both zoom states interpolate from them and
    /// back to them.
    /// </summary>
    private float cameraStartSize;
    private Vector3 cameraStartPos;

    void Update () {
        states.updateTime(Time.deltaTime);

        if (states.noStates())
        {
            enabled = false;
            // The hand-off needs theme7_activity17_parallax_and_bears on this same GameObject.
            this.GetComponent<theme7_activity17_parallax_and_bears>().enabled = true;
            return;
        }

        // One frame's scroll step, shared by every moving state below.
        Vector3 deltaMove = new Vector3(Time.deltaTime * moveSpeedInMeters, 0, 0);

        if ( states.stateName() == "GOTO_CAMERA" )
        {
            chedderWalking.transform.position += deltaMove;
            Camera.main.transform.position += deltaMove;
            if (chedderInCamera == false)
            {
                // Catch-up starts only after holeObject is left of the view's left edge; until
                // then cheddar moves with the camera and stays off-screen.
                if (holeObject.transform.position.x < Camera.main.transform.position.x - camera_utils.getCameraWidth() * 0.5f)
                {
                    if ("GOTO_CAMERA" == states.stateName())
                    {
                        // Two extra steps make cheddar move at three times the camera speed; e.g.
                        // speed 2 at 0.02 s per frame gives 0.12 against 0.04, closing 0.08 per
                        // frame.
                        chedderWalking.transform.position += 2 * deltaMove;
                        // Done when cheddar's left edge passes the view's left edge; the return
                        // keeps the WALK block from also running in this frame.
                        if (chedderWalking.transform.position.x - GameObjectExtensions.GetRendererBounds(chedderWalking).extents.x > Camera.main.transform.position.x - camera_utils.getCameraWidth() * 0.5f)
                        {
                            chedderInCamera = true;
                            chedderWalking.GetComponent<Animator>().speed = 1.0f;
                            states.nextState();
                            return;
                        }
                    }
                }
            }
        }


        if (states.stateName() == "WALK")
        {
            if (states.firstPass())
            {
            }
            chedderWalking.transform.position += deltaMove;
            Camera.main.transform.position += deltaMove;

            if (states.stateTime() > walkDuration)
            {
                // The scene's left edge lands a quarter view width right of the camera centre,
                // which is a quarter width inside the right edge, and its bottom sits on roadY;
                // the two-argument Vector3 sets z to 0.
                icecreameScene.transform.position = new Vector3
                    (
                        Camera.main.transform.position.x + camera_utils.getCameraWidth() * 0.25f + parallaxer.getObjectBounds(icecreameScene).size.x * 0.5f,
                        roadY + parallaxer.getObjectBounds(icecreameScene).size.y * 0.5f
                    );
                
                // Drops any child with a renderer whose bottom is above roadY so that it sits on
                // the road; children below the road or without a renderer stay put. E.g. centre y
                // 1.5, height 2 and roadY 0 give dif 0.5 and a 0.5 drop.
                for (int i = 0; i < icecreameScene.transform.childCount; ++i)
                {
                    float dif = 0.0f;
                    if (icecreameScene.transform.GetChild(i).gameObject.renderer)
                    {
                        dif = icecreameScene.transform.GetChild(i).position.y + -icecreameScene.transform.GetChild(i).gameObject.renderer.bounds.size.y * 0.5f - roadY;
                    }

                    if (dif > 0)
                    {
                        icecreameScene.transform.GetChild(i).position -= new Vector3(0, dif);
                    }
                }
                icecreameScene.SetActive(true);
                states.nextState();
                return;
            }
        }

        if (states.stateName() == "GOTO_ICECREAM")
        {
            chedderWalking.transform.position += deltaMove;
            Camera.main.transform.position += deltaMove;

            // Moves on once the view's right edge plus cheddar's half width is past the scene's x.
            if (Camera.main.transform.position.x + camera_utils.getCameraWidth() * 0.5f + GameObjectExtensions.GetRendererBounds(chedderWalking).extents.x > icecreameScene.transform.position.x)
            {
                states.nextState();
                return;
            }
        }

        if (states.stateName() == "MOVE_CAMERA")
        {
            if (states.firstPass())
            {
                //play voice
                GetComponent<visual_manager>().play("about_centre");
            }
            bool moveEnable = true;
            // After the camera passes the scene's x, movement halts. The stop steps and the camera
            // capture repeat each frame until the about_centre voice has finished, and only then
            // does the zoom begin.
            if (Camera.main.transform.position.x > icecreameScene.transform.position.x)
            {
                foreach (parallaxer parallax in gameObject.GetComponents<parallaxer>())
                {
                    parallax.enabled = false;
                }

                icecreamZoomed.transform.position = icecreameScene.transform.position;

                chedderWalking.GetComponent<Animator>().SetTrigger("stop_walk");

                cameraStartSize = Camera.main.orthographicSize;
                cameraStartPos = Camera.main.transform.position;

                if ( GetComponent<visual_manager>().isPlaying() == false )
                {
                    states.nextState();
                }
                else
                {
                    moveEnable = false;
                }
            }

            if ( moveEnable )
            {
                chedderWalking.transform.position += deltaMove;
                Camera.main.transform.position += deltaMove;
            }
        }

        if (states.stateName() == "ZOOM_CAMERA")
        {
            // Cross-fade: the zoomed scene appears while the wide scene disappears.
            if (states.firstPass() == true)
            {
                icecreamZoomed.SetActive(true);
                icecreameScene.GetComponent<disappear_object>().enabled = true;
                icecreamZoomed.GetComponent<appear_object>().enabled = true;
            }

            // Linear zoom: with start size 5, zoomSizeGame 3 and zoomDuration 2, the size is 4 at
            // 1 s. The size term is not clamped, so the last frame can pass slightly beyond
            // zoomSizeGame, while Vector3.Lerp clamps the camera's move toward half its start y.
            Camera.main.orthographicSize = cameraStartSize - (cameraStartSize - zoomSizeGame) * states.stateTime() / zoomDuration;
            Camera.main.transform.position = Vector3.Lerp(cameraStartPos, new Vector3(cameraStartPos.x, cameraStartPos.y * 0.5f, cameraStartPos.z), states.stateTime() / zoomDuration);
            if (states.stateTime() > zoomDuration)
            {
                iceCreamLeft.SetActive(true);
                states.nextState();
            }
        }

        if (states.stateName() == "SHOW_LEFT")
        {
            if (states.firstPass())
            {
                //play voice
                GetComponent<visual_manager>().play("icecream_left");
            }

            // Waits for the longer of betweenIceCreamDuration and the voice clip; e.g. 2 s and a
            // 3.5 s clip give a 3.5 s wait, after which the right ice cream replaces the left.
            if (states.stateTime() > Mathf.Max(betweenIceCreamDuration, GetComponent<visual_manager>().length("icecream_left")))
            {
                iceCreamLeft.SetActive(false);
                iceCreamRight.SetActive(true);
                states.nextState();
            }
        }

        if (states.stateName() == "SHOW_RIGHT")
        {
            if (states.firstPass())
            {
                //play voice
                GetComponent<visual_manager>().play("icecream_right");
            }

            if (states.stateTime() > Mathf.Max(betweenIceCreamDuration, GetComponent<visual_manager>().length("icecream_right")))
            {
                // Same timing rule as SHOW_LEFT; the centre ice cream is shown next.
                iceCreamCenter.SetActive(true);
                iceCreamRight.SetActive(false);
                states.nextState();
            }
        }

        if (states.stateName() == "SHOW_CENTER")
        {
            if (states.firstPass())
            {
                //play voice
                GetComponent<visual_manager>().play("icecream_centre");
            }

            if (states.stateTime() > Mathf.Max(betweenIceCreamDuration, GetComponent<visual_manager>().length("icecream_centre")))
            {
                // The centre ice cream and the full tent are hidden; ZOOM_OUT then shows
                // tentNoCenter in their place.
                iceCreamCenter.SetActive(false);
                iceCreamTent.SetActive(false);
                states.nextState();
            }
        }

        if (states.stateName() == "ZOOM_OUT")
        {
            if (states.firstPass())
            {
                tentNoCenter.SetActive(true);

                // chedderIceCream is moved so that its bottom-left corner matches walking
                // cheddar's, and it is left hidden here.
                Vector2 walkingCheddarBottomLeftPosition = GameObjectService.CalculatePointOfGameObject(chedderWalking, Sides.BottomLeft, true);
                Vector2 cheddarWithIceCreamBottomLeftPosition = GameObjectService.CalculatePointOfGameObject(chedderIceCream, Sides.BottomLeft, true);

                Debug.Log("walkingCheddarBottomLeftPosition: x " + walkingCheddarBottomLeftPosition.x + " y " + walkingCheddarBottomLeftPosition.y);
                Debug.Log("cheddarWithIceCreamBottomLeftPosition: x " + cheddarWithIceCreamBottomLeftPosition.x + " y " + cheddarWithIceCreamBottomLeftPosition.y);

                chedderIceCream.transform.position += new Vector3(
                    walkingCheddarBottomLeftPosition.x - cheddarWithIceCreamBottomLeftPosition.x,
                    walkingCheddarBottomLeftPosition.y - cheddarWithIceCreamBottomLeftPosition.y,
                    0.0f
                );

                chedderIceCream.SetActive(false);
                // Reverse cross-fade back to the wide scene.
                icecreamZoomed.GetComponent<disappear_object>().enabled = true;
                icecreameScene.GetComponent<appear_object>().enabled = true;
            }

            // Mirror of ZOOM_CAMERA: over zoomDuration it returns to cameraStartSize and
            // cameraStartPos.
            Camera.main.orthographicSize = zoomSizeGame - (zoomSizeGame - cameraStartSize) * states.stateTime() / zoomDuration;
            Camera.main.transform.position = Vector3.Lerp(new Vector3(cameraStartPos.x, cameraStartPos.y * 0.5f, cameraStartPos.z), cameraStartPos, states.stateTime() / zoomDuration);
            if (states.stateTime() > zoomDuration)
            {
                states.nextState();
            }
        }

        if (states.stateName() == "WAIT_FINAL")
        {
            // The comics player is built once, and WAIT_FINAL ends when it reports finished.
            if (states.firstPass())
            {
                player = new comics_player(comicsPrefab, GetComponent<visual_manager>());
                player.play();
            }
            if (player.finished())
            {
                states.nextState();
            }
        }
    }
}
