/*
 * Runs a bear-tent activity as a state machine driven from Update: walking cheddar and the camera
 * scroll right with the parallaxer components until a bear scene, placed just off-screen, passes
 * the camera centre, and then the player must touch the central bear. A correct touch swaps
 * cheddar for the mouseBear pose, a comics clip plays, a reward is granted and cheddar reappears
 * walking with the bear. The state blocks are separate if statements, so a block reached through
 * nextState may run later in the same frame. With no states left, the component disables itself
 * and enables nextComponent.
 */
using UnityEngine;
using Holoville.HOTween;

public class theme7_activity17_parallax_and_bears : MonoBehaviour {
    public GameObject chedderWithIcecream;
    public GameObject chedderWalking;
    public GameObject bearScene;
    public GameObject textObject;
    public GameObject centralBear;
    public GameObject mouseBear;
    public GameObject chedderWalkingWithBear;
    [SerializeField]
    private float startPositionXOfWalkingCheddarOffset;
    /// <summary>
    /// Scroll speed shared by the camera and cheddar, set in Start to the largest moveSpeedInMeters
    /// among the attached parallaxer components.
    /// </summary>
    private float moveSpeedInMeters;
    /// <summary>
    /// Seconds spent in WALK_FREE before the bear scene is placed ahead of the camera.
    /// </summary>
    public float walkDuration;
    public float waitDuration;
    /// <summary>
    /// Extra vertical offset added when the bear scene's bottom is rested on cheddar's feet.
    /// </summary>
    public float sceneYCorrection;
    [SerializeField]
    private AbstractHint correctGameObjectHint;
    /// <summary>
    /// Enabled once every state has finished; when null, the closing walk animation and the
    /// parallaxers stay off.
    /// </summary>
    public MonoBehaviour nextComponent;
    private state_processor states;
    public string taskResource;
    public string wonResource;
    public reward_enum reward;
    public string stringWhatToDo;
    /// <summary>
    /// When set, the final walking-with-bear object keeps its own y and z and only takes
    /// mouseBear's x; otherwise its bottom-left corner is aligned to mouseBear's.
    /// </summary>
    public bool usePrefabCoordsInEnd = false;
    /// <summary>
    /// Set after Reward is called, so the reward is requested once and later frames only wait for
    /// it to finish.
    /// </summary>
    private bool rewarding = false;

    /// <summary>
    /// Hints registered when TAKE_BEAR begins and cleared when WAIT_MOVE begins, both only if the
    /// list is non-empty.
    /// </summary>
    public System.Collections.Generic.List<AbstractHint> hints;

    public GameObject correctFader;
    public System.Collections.Generic.List<Collider2D> incorrectColliders;

    public bool rewardAfterPlayingWon;

    /// <summary>
    /// Animator trigger names fired on the walking cheddar and on the cheddar-with-bear object.
    /// </summary>
    public string walkTrigger;
    public string bearTrigger;

    public GameObject comicsPrefab;
    /// <summary>
    /// Comics clip created on the first pass of WAIT_MOVE; its finished() gates the reward.
    /// </summary>
    private comics_player player;

    void Start () {
        chedderWithIcecream.SetActive(false);

        chedderWalking.SetActive(false);
        chedderWalking.SetActive(true);
        chedderWalking.GetComponent<Animator>().enabled = true;
        chedderWalking.GetComponent<Animator>().SetTrigger(walkTrigger);

        // Both points are world-space bottom-left corners, and only their difference is used, to
        // line walking cheddar up with the ice-cream pose.
        Vector2 walkingCheddarBottomLeftPosition = GameObjectService.CalculatePointOfGameObject(chedderWalking, Sides.BottomLeft, true);
        Vector2 cheddarWithIcecreamBottomLeftPosition = GameObjectService.CalculatePointOfGameObject(chedderWithIcecream, Sides.BottomLeft, true);

        Debug.Log("walkingCheddarBottomLeftPosition: x " + walkingCheddarBottomLeftPosition.x + " y " + walkingCheddarBottomLeftPosition.y);
        Debug.Log("cheddarWithIcecreamBottomLeftPosition: x " + cheddarWithIcecreamBottomLeftPosition.x + " y " + cheddarWithIcecreamBottomLeftPosition.y);

        // Shifts walking cheddar by the gap between the corners so that its bottom-left matches
        // the ice-cream cheddar's; e.g. corners (0.5, -1.4) and (2, -1) move it by (1.5, 0.4).
        chedderWalking.transform.position += new Vector3(
            cheddarWithIcecreamBottomLeftPosition.x - walkingCheddarBottomLeftPosition.x,
            cheddarWithIcecreamBottomLeftPosition.y - walkingCheddarBottomLeftPosition.y,
            0.0f
        );


        // Starts at float.MinValue so that any parallaxer speed replaces it; with no parallaxer
        // components it stays at float.MinValue.
        moveSpeedInMeters = float.MinValue;
        foreach(parallaxer parallax in GetComponents<parallaxer>() )
        {
            parallax.enabled = true;
            moveSpeedInMeters = Mathf.Max(parallax.moveSpeedInMeters, moveSpeedInMeters);
        }

        // Order matters: the stateNumber() < 2 test in Update treats the first two states added
        // here as the scrolling ones.
        states = new state_processor();
        states.addState("WALK_FREE");
        states.addState("GOTO_TENT");
        states.addState("TAKE_BEAR");
        states.addState("WAIT_MOVE");
    }

    void Update() {
        states.updateTime(Time.deltaTime);

        // Once the state list is exhausted, the activity stops updating and starts nextComponent
        // if one is set.
        if (states.noStates())
        {
            enabled = false;
            if (nextComponent != null)
            {
                nextComponent.enabled = true;
            }
            return;
        }

        // Camera and cheddar move by the same step in the first two states, so cheddar holds his
        // place on screen while the world scrolls; e.g. speed 3 at 0.02 s per frame moves both by
        // 0.06 units.
        if (states.stateNumber() < 2)
        {
            Vector3 deltaMove = new Vector3(Time.deltaTime * moveSpeedInMeters, 0, 0);
            Camera.main.transform.position += deltaMove;
            chedderWalking.transform.position += deltaMove;
        }

        if (states.stateName() == "WALK_FREE" && states.stateTime() > walkDuration)
        {
            // Puts the bear scene one camera width to the right of the camera centre, beyond the
            // visible right edge, and rests its bottom on cheddar's renderer bottom: cheddar y
            // minus his half height, plus the scene's half height, plus sceneYCorrection; e.g.
            // cheddar at y -1 with half height 0.8 and a scene half height of 2 gives y 0.2 before
            // the correction.
            bearScene.transform.position = new Vector3
                (
                Camera.main.transform.position.x + camera_utils.getCameraWidth(),
                chedderWalking.transform.position.y - GameObjectExtensions.GetRendererBounds(chedderWalking).extents.y
                    + parallaxer.getObjectBounds(bearScene).extents.y + sceneYCorrection,
                bearScene.transform.position.z
                );
            // Activated only after it has been positioned, so it first shows up at the new place.
            bearScene.SetActive(true); 
            states.nextState();
        }

        if (states.stateName() == "GOTO_TENT")
        {
            // Arrival is when the scene's x falls left of the camera's x; scrolling then stops,
            // cheddar's walk animation gets the stop trigger and the parallaxers are disabled.
            if (bearScene.transform.position.x < Camera.main.transform.position.x)
            {
                states.nextState();
                chedderWalking.GetComponent<Animator>().SetTrigger("stop_walk");
                foreach (parallaxer parallax in GetComponents<parallaxer>())
                {
                    parallax.enabled = false;
                }
            }
        }

        if (states.stateName() == "TAKE_BEAR")
        {
            // First pass only: registers the hints and plays the task voice once.
            if (states.firstPass())
            {
                if (hints.Count > 0) hint_system.SetHints(hints.ToArray());

                GetComponent<visual_manager>().play(taskResource);
            }

            // GetMouseButton is true on every frame the button is held, so a held press on a wrong
            // collider re-enables the hint each frame; a correct touch leaves the state, so it
            // acts once.
            if (Input.GetMouseButton(0))
            {
                Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // Takes the collider under the pointer in world space; it is null when nothing is
                // there.
                Collider2D touched = Physics2D.OverlapPoint(new Vector2(mousePos.x, mousePos.y));

                if ( touched != null && touched.gameObject == centralBear)
                {
                    // The picked bear and walking cheddar are hidden, and mouseBear is moved so
                    // that its bottom-left corner matches walking cheddar's; despite the Center
                    // names, both points are bottom-left corners.
                    centralBear.SetActive(false);

                    chedderWalking.SetActive(false);

                    Vector2 walkingCheddarCenterPosition = GameObjectService.CalculatePointOfGameObject(chedderWalking, Sides.BottomLeft, true);
                    Vector2 cheddarWithBearCenterPosition = GameObjectService.CalculatePointOfGameObject(mouseBear, Sides.BottomLeft, true);

                    Debug.Log("walkingCheddarCenterPosition: x " + walkingCheddarCenterPosition.x + " y " + walkingCheddarCenterPosition.y);
                    Debug.Log("cheddarWithBearCenterPosition: x " + cheddarWithBearCenterPosition.x + " y " + cheddarWithBearCenterPosition.y);

                    mouseBear.transform.position += new Vector3(
                        walkingCheddarCenterPosition.x  - cheddarWithBearCenterPosition.x,
                        walkingCheddarCenterPosition.y - cheddarWithBearCenterPosition.y,
                        0.0f
                    );

                    mouseBear.SetActive(true);
                    states.nextState();
                }
                else
                if (incorrectColliders.Find(x => x == touched))
                {
                    correctGameObjectHint.Enable();
                }
            }
        }

        if (states.stateName() == "WAIT_MOVE")
        {
            if (states.firstPass())
            {
                if (hints.Count > 0) hint_system.ClearHints();

                player = new comics_player(comicsPrefab, GetComponent<visual_manager>());
                player.play();
            }

            // Reward handshake: the first finished frame requests the reward, and later frames
            // wait until rewards_system says it is no longer rewarding before the closing swap.
            if (player.finished())
            {
                if (!rewarding)
                {
                    rewards_system.GetInstance().Reward(reward);
                    rewarding = true;
                }
                else if(!rewards_system.GetInstance().IsPlayerRewardingNow())
                {
                    // mouseBear is hidden, but its transform is still read below as the alignment
                    // target.
                    mouseBear.SetActive(false);

                    chedderWalkingWithBear.SetActive(true);
                    chedderWalkingWithBear.GetComponent<Animator>().enabled = true;
                    chedderWalkingWithBear.GetComponent<Animator>().SetTrigger(bearTrigger);

                    if (usePrefabCoordsInEnd)
                    {
                        chedderWalkingWithBear.transform.position = new Vector3(mouseBear.transform.position.x, chedderWalkingWithBear.transform.position.y, chedderWalkingWithBear.transform.position.z);
                    }
                    else
                    {
                        Vector2 mouseBearCenterPosition = GameObjectService.CalculatePointOfGameObject(mouseBear, Sides.BottomLeft, true);
                        Vector2 cheddarWithBearCenterPosition = GameObjectService.CalculatePointOfGameObject(chedderWalkingWithBear, Sides.BottomLeft, true);

                        chedderWalkingWithBear.transform.position += new Vector3(
                            mouseBearCenterPosition.x - cheddarWithBearCenterPosition.x,
                            mouseBearCenterPosition.y - cheddarWithBearCenterPosition.y,
                            0.0f
                        );
                    }

                    // The Animator and the parallaxers resume only when a nextComponent exists;
                    // with none, the final pose stays still.
                    chedderWalkingWithBear.GetComponent<Animator>().enabled = nextComponent != null;

                    foreach (parallaxer parallax in GetComponents<parallaxer>())
                    {
                        parallax.enabled = true && nextComponent != null;
                    }

                    // WAIT_MOVE is the last state added, so the next Update takes the noStates
                    // branch.
                    states.nextState();
                }
            }
        }
    }
}
