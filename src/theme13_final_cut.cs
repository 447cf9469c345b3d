/*
 * Plays the closing farm scene. Start queues the next scene load, shows farmScene under the
 * camera, and fits the orthographic camera to the background's width. It also builds a road along
 * the bottom, stands the mouse and farmer on it, and fades the farm in. Update waits for that
 * fade. Then "mouse_leave" plays narration while the mouse walks right until it is off camera and
 * playback stops. Next, "rewards" grants a reward and waits for it, after which the scene change
 * is requested.
 */
using UnityEngine;

public class theme13_final_cut : MonoBehaviour
{
    public GameObject farmScene;
    public GameObject backgroundObject;
    private float zoomFinal, zoomStart;
    private float startY;
    public float zoomDuration;

    public GameObject mouseWalking;
    public GameObject farmerObject;
    public GameObject roadParent;
    public GameObject roadBrickOne, roadBrickTwo;
    public float moveSpeedInMeters;
    public GameObject textObject;

    private state_processor states = new state_processor();
    private bool alreadyPlayedFinal2=false;

    void Start()
    {
        scene_event_dispatcher.SetupNextSceneLoad("gf_theme14",-1,false);

        farmScene.SetActive(true);

        farmScene.transform.position = new Vector3(Camera.main.transform.position.x, 0);

        Camera.main.orthographicSize = camera_utils.getCameraOrthographicSizeByWidth(backgroundObject.renderer.bounds.size.x);
        // Camera y is the orthographic size minus half the background height, which puts the
        // view's bottom edge at the background's bottom. For a size of 5 and a background 12 high,
        // y is -1 and the view spans -6 to 4.
        Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.orthographicSize - backgroundObject.renderer.bounds.size.y / 2, Camera.main.transform.position.z);
        
        // newY is the road's top surface, one brick above the background's bottom. The road is
        // then shifted so the brick centres sit half a brick below it.
        float newY = -backgroundObject.renderer.bounds.size.y * 0.5f + roadBrickOne.renderer.bounds.size.y;
        road_creator.createRoad(-backgroundObject.renderer.bounds.size.x * 0.5f, roadParent, roadBrickOne, roadBrickTwo);
        roadParent.transform.Translate(farmScene.transform.position.x + roadBrickOne.renderer.bounds.size.x * 0.5f, newY-roadBrickOne.renderer.bounds.size.y*0.5f, 0, Space.Self);

        // The mouse's bounds extents are added so its lower edge rests on newY, while the farmer's
        // pivot is placed on newY directly.
        mouseWalking.transform.position = new Vector3(mouseWalking.transform.position.x, newY + mouseWalking.GetRendererBounds().extents.y, mouseWalking.transform.position.z);
        farmerObject.transform.position = new Vector3(farmerObject.transform.position.x, newY, farmerObject.transform.position.z);

        states.addState("mouse_leave");
        states.addState("rewards");

        appear_object app = farmScene.AddComponent<appear_object>();
        app.duration = zoomDuration;
        app.shaderColorToFade = "_Color";
        app.enabled = true;

        for (int i = 0; i < farmerObject.transform.childCount; i++)
        {
            if (farmerObject.transform.GetChild(i).gameObject.GetComponent<Animator>() != null)
            {
                farmerObject.transform.GetChild(i).gameObject.GetComponent<Animator>().enabled = true;
            }
        }
    }

    void Update()
    {
        states.updateTime(Time.deltaTime);

        if (states.noStates())
        {
            scene_event_dispatcher.RequestSceneChange();
            enabled = false;
            return;
        }

        // While the fade-in runs, every frame returns here, and after 0.2 s of state time the
        // mouse's animator is held off.
        if (farmScene.GetComponent<appear_object>().enabled)
        {
            if (states.stateTime() > 0.2f)
            {
                mouseWalking.GetComponent<Animator>().enabled = false;
            }

            return;
        }

        if (states.stateName() == "mouse_leave")
        {
            if (states.firstPass())
            {
                GetComponent<visual_manager>().play("final_1");
                mouseWalking.GetComponent<Animator>().enabled = true;
                // Returning on the first pass means the movement starts on the next frame.
                return;
            }

            // The mouse keeps moving right at moveSpeedInMeters per second, even while final_1
            // plays.
            mouseWalking.transform.position += new Vector3(Time.deltaTime * moveSpeedInMeters, 0);

            if (GetComponent<visual_manager>().isPlaying("final_1")) return;

            // The flag makes final_2 start once, right after final_1 stops.
            if (alreadyPlayedFinal2 == false)
            {
                alreadyPlayedFinal2 = true;
                GetComponent<visual_manager>().play("final_2");
            }

            // The state advances only when the mouse's bounds no longer touch the camera bounds
            // and isPlaying(null) returns false.
            if (!camera_utils.getCameraBounds().Intersects(mouseWalking.GetRendererBounds()) && !GetComponent<visual_manager>().isPlaying(null))
            {
                states.nextState(true);
            }
        }

        if (states.stateName() == "rewards")
        {
            if (states.firstPass())
            {
                rewards_system.GetInstance().Reward(reward_enum.Game_30);
            }
            
            // The argument passed is true only once the rewards system reports no reward in
            // progress.
            states.nextState(!rewards_system.GetInstance().IsPlayerRewardingNow());
            return;
        }
    }
}
