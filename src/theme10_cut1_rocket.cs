/*
 * Sets up the rocket cutscene's camera and road, then plays two comics one after the other through
 * a state_processor. Each comics state builds its comics_player once and advances when that player
 * finishes. When the queue is empty, this component disables itself, shows the walking mouse and
 * gives theme10_cut2_parallax on the same object the mouse's start position before enabling it.
 */
using UnityEngine;

public class theme10_cut1_rocket : MonoBehaviour
{
    public GameObject backgroundPlane;
    public GameObject roadParent;
    public GameObject roadBrickOne;
    public GameObject roadBrickTwo;
    public GameObject rocketHorizontal;
    public GameObject rocketVertical;
    public GameObject goodbyeMouse;
    public GameObject walkingMouse;
    public Vector2 rocketSpeed;
    public float rocketStartTime;
    public float goodbyeTime;
    public float cameraMoveSpeed;
    public GameObject rocketComics;
    public GameObject sunglassesComics;

    private float roadSurfaceY;
    private state_processor states;
    private comics_player player;


    private void Start()
    {
        // The camera width matches the background width, and the y position puts the bottom of the
        // view on the bottom of the background: with size 5 and background height 12, y = 5 - 6 =
        // -1, so the view spans -6 to 4.
        Camera.main.orthographicSize = camera_utils.getCameraOrthographicSizeByWidth(backgroundPlane.renderer.bounds.size.x);
        Camera.main.transform.position = new Vector3(0,Camera.main.orthographicSize-backgroundPlane.renderer.bounds.size.y*0.5f,-10);
        // Shifts the camera right by one camera width from x = 0.
        Camera.main.transform.position += new Vector3(camera_utils.getCameraWidth(),0);
        road_creator.createRoad(-backgroundPlane.renderer.bounds.size.x * 0.5f, roadParent, roadBrickOne, roadBrickTwo);
        // Shifts the road parent down by half the background height less half a brick height.
        roadParent.transform.Translate(new Vector3(0, -backgroundPlane.renderer.bounds.size.y * 0.5f + roadBrickOne.renderer.bounds.size.y * 0.5f), Space.World);
        // Road top, the background bottom plus one brick height; the walking mouse is later placed
        // so its lower edge is here.
        roadSurfaceY = -backgroundPlane.renderer.bounds.size.y * 0.5f + roadBrickOne.renderer.bounds.size.y;
        states = new state_processor();
        states.addState("comics_1");
        states.addState("comics_2");
    }

    private void Update()
    {
        states.updateTime(Time.deltaTime);
        // With both comics done, the hand-off runs once. The start position is written before cut2
        // is enabled because cut2's Start reads it.
        if (states.noStates()) {
            this.enabled = false;
            walkingMouse.SetActive(true);
            // x is one full background width from x = 0; y is the road top plus half the mouse's
            // renderer height, so the mouse's lower edge meets the road.
            GetComponent<theme10_cut2_parallax>().initialChedderPosition = new Vector3(backgroundPlane.renderer.bounds.size.x, roadSurfaceY + walkingMouse.GetRendererBounds().extents.y, walkingMouse.transform.position.z);
            GetComponent<theme10_cut2_parallax>().enabled = true;
            return;
        }
        if (states.stateName() == "comics_1")
        {
            // Only the first frame in a state creates and starts the player; later frames just
            // poll finished().
            if (states.firstPass())
            {
                player = new comics_player(rocketComics, GetComponent<visual_manager>());
                player.play();
            }
            // Advances once the comic is done; the return keeps later branches from running in the
            // same frame.
            states.nextState(player.finished());
            return;
        }
        if (states.stateName() == "comics_2")
        {
            if (states.firstPass())
            {
                player = new comics_player(sunglassesComics, GetComponent<visual_manager>());
                player.play();
            }
            states.nextState(player.finished());
            return;
        }
        if (states.stateName() == "rocket_fly")
        {
            rocketHorizontal.transform.position += new Vector3(Time.deltaTime * rocketSpeed.x, -Time.deltaTime * rocketSpeed.y);
            Bounds objectBounds = parallaxer.getObjectBounds(rocketHorizontal);
            if (objectBounds.center.x - objectBounds.size.x * 0.5f > Camera.main.transform.position.x + (camera_utils.getCameraWidth() * 0.5f))
            {
                Destroy(rocketHorizontal);
                states.nextState(true);
            }
        }
        if (states.stateName() == "move_camera")
        {
            if (states.firstPass()) { rocketVertical.SetActive(true); goodbyeMouse.SetActive(true); }
            Camera.main.transform.position += new Vector3(Time.deltaTime * cameraMoveSpeed,0);
            if (Camera.main.transform.position.x > backgroundPlane.renderer.bounds.size.x)
            {
                states.nextState(true);
            }
        }
        if (states.stateName() == "rocket_off")
        {
            if (states.firstPass()) {
                rocketVertical.GetComponent<Animator>().enabled = true;
                GetComponent<visual_manager>().play("rocket_intro");
            }
            if (states.stateTime() > rocketStartTime)
            {
                Destroy(rocketVertical);
                states.nextState(true);
            }
        }
        if (states.stateName() == "goodbye")
        {
            if (states.stateTime() > goodbyeTime)
            {
                states.nextState(true);
            }
        }
    }
}
