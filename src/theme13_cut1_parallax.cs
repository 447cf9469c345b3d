/*
 * Runs the first theme13 cut scene. The mouse walks along a generated road while the camera
 * scrolls; a donkey cart and a farmer spawn ahead, and three dialog clips play once the mouse
 * reaches the cart. Start sizes the camera to the background, builds the road along its bottom
 * edge and starts the parallax layers. Update then steps through the walk, goto_farmer and stay
 * states with a state_processor. The same visual_manager plays the intro and dialog clips and is
 * handed to the farmer's talk manager. When the states run out, the component enables
 * theme13_cut2_map and disables itself.
 */
using UnityEngine;

public class theme13_cut1_parallax : MonoBehaviour
{
    public GameObject backgroundObject;
    public GameObject roadParent;
    public GameObject roadBrickOne;
    public GameObject roadBrickTwo;
    public GameObject mouseWalkingObject;
    public GameObject donkeyCartObject;
    public GameObject farmerObject;
    public float moveSpeedInMeters;
    public float walkDuration;
    public float talkDuration;
    public Vector3 cartAddition;

    float roadSurfaceY;
    GameObject donkey;
    GameObject farmer;

    bool speechStarted;

    Bounds donkeyBounds;

    state_processor states = new state_processor();

    int dialogCurrent = 1;

    void Start()
    {
        Camera.main.orthographicSize = camera_utils.getCameraOrthographicSizeByWidth(backgroundObject.renderer.bounds.size.x);
        // Moves the camera by the orthographic half-height minus the background's half-height. If
        // the background starts centred on the camera, the bottom of the view then sits on the
        // background's bottom edge.
        Camera.main.transform.position += new Vector3(0, -backgroundObject.renderer.bounds.extents.y + Camera.main.orthographicSize); ;

        // The road starts at the background's left edge, x = -width/2.
        road_creator.createRoad(-backgroundObject.renderer.bounds.size.x * 0.5f, roadParent, roadBrickOne, roadBrickTwo);

        // Lifts the road so its bricks are centred half a brick above the bottom of the view, so
        // they rest on that edge.
        roadParent.transform.position += new Vector3(0, Camera.main.transform.position.y - Camera.main.orthographicSize + roadBrickOne.renderer.bounds.size.y * 0.5f);

        // roadSurfaceY is the top of the bricks, the height the characters stand on.
        roadSurfaceY = Camera.main.transform.position.y - Camera.main.orthographicSize + roadBrickOne.renderer.bounds.size.y;

        // Places the mouse one body width left of x = 0 with its feet on the road surface.
        mouseWalkingObject.transform.position = new Vector3(-(mouseWalkingObject.GetRendererBounds().size.x), roadSurfaceY + mouseWalkingObject.GetRendererBounds().extents.y);

        parallaxer.StartParallaxers(gameObject, moveSpeedInMeters);

        states.addState("walk");
        states.addState("goto_farmer");
        states.addState("stay");

        // The clouds stay still during the walk and start again in the stay state.
        clouds_simple_move.stopAll();
    }
    

    void Update()
    {
        // speechStarted limits the intro to one play, started on the first Update rather than in
        // Start.
        if (!speechStarted)
        {
            GetComponent<visual_manager>().play("intro");
            speechStarted = true;
        }

        states.updateTime(Time.deltaTime);

        if (states.noStates())
        {
            enabled = false;
            GetComponent<theme13_cut2_map>().enabled = true;
            return;
        }

        if (states.stateNumber() < 2)
        {
            // Camera and mouse get the same offset, so the mouse keeps its place on screen while
            // the view scrolls right at moveSpeedInMeters.
            Vector3 cameraMove = new Vector3(Time.deltaTime * moveSpeedInMeters, 0, 0);
            Camera.main.transform.position += cameraMove;
            mouseWalkingObject.transform.position += cameraMove;
        }

        if (states.stateName() == "walk")
        {
            // walk ends after three quarters of the intro clip's length.
            states.checkStateTime(GetComponent<visual_manager>().length("intro") * 0.75f);
        }

        if (states.stateName() == "goto_farmer")
        {
            if (states.firstPass())
            {
                donkey = Object.Instantiate(donkeyCartObject) as GameObject;
                donkeyBounds = GameObjectService.calculateRendererBoundsOfDirectChildren(donkey);

                // The farmer stands just past the right edge of the view, half a cart width
                // further out, on the road surface.
                Vector3 farmerPosition = new Vector3(Camera.main.transform.position.x + camera_utils.getCameraWidth() * 0.5f + donkeyBounds.extents.x, roadSurfaceY);
                farmer = Object.Instantiate(farmerObject, farmerPosition, Quaternion.identity) as GameObject;
                farmer.GetComponent<character_talk_manager>().setVisualManager(GetComponent<visual_manager>());
                // Parenting to roadParent makes the farmer, and below the cart, move with the
                // road.
                farmer.transform.parent = roadParent.transform;
                // The farmer's child animators run while the mouse approaches and are switched off
                // again in stay.
                for (int i = 0; i < farmer.transform.childCount; i++)
                {
                    if (farmer.transform.GetChild(i).gameObject.GetComponent<Animator>() != null)
                    {
                        farmer.transform.GetChild(i).gameObject.GetComponent<Animator>().enabled = true;
                    }
                }


                // The cart is raised by half its height so it sits on the road, then shifted by
                // cartAddition.
                farmerPosition.y += donkeyBounds.extents.y;
                donkey.transform.position = farmerPosition + cartAddition;
                donkey.transform.parent = roadParent.transform;
            }
            // Compares the mouse's x with a point 0.375 of the cart's width left of the cart
            // centre. With a 4-unit cart at x = 10 that point is 8.5, and a 1-unit-wide mouse
            // stops anywhere between 7.5 and 9.5.
            if (Mathf.Abs(mouseWalkingObject.transform.position.x - donkey.transform.position.x + donkeyBounds.size.x * 0.375f) < mouseWalkingObject.GetRendererBounds().size.x)
            {
                states.nextState();
            }
        }

        if (states.stateName() == "stay")
        {
            if (states.firstPass())
            {
                clouds_simple_move.startAll();
                for (int i = 0; i < farmer.transform.childCount; i++)
                {
                    if (farmer.transform.GetChild(i).gameObject.GetComponent<Animator>() != null)
                    {
                        farmer.transform.GetChild(i).gameObject.GetComponent<Animator>().enabled = false;
                    }
                }
                // Stopping the parallaxers together with the mouse's stay trigger freezes the
                // scene for the dialog.
                mouseWalkingObject.GetComponent<Animator>().SetTrigger("stay_with_bag");

                parallaxer.StopParallaxers(gameObject);

                GetComponent<visual_manager>().play("dialog_" + dialogCurrent);
                // Returning skips the isPlaying check in the frame that starts dialog_1.
                return;
            }
            if (!GetComponent<visual_manager>().isPlaying("dialog_" + dialogCurrent))
            {
                // Plays dialog_1 to dialog_3 one after another, then ends the last state.
                if (dialogCurrent < 3)
                {
                    dialogCurrent++;
                    GetComponent<visual_manager>().play("dialog_" + dialogCurrent);
                }
                else
                {
                    states.nextState();
                }
            }
        }
    }
}
