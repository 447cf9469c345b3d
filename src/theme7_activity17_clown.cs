/*
 * Runs the clown activity with state_processor. The camera and Cheddar scroll with the parallax
 * layers until the clown scene passes the camera centre. The player then holds on the lamp to
 * light it and start the clown animation, after which a win clip and a reward play. When the
 * states run out, it disables itself and enables the balloon component on the same object.
 */
using UnityEngine;
using System.Linq;

public class theme7_activity17_clown : MonoBehaviour
{
    public GameObject chedderWalking;
    public GameObject clownScene;
    public GameObject textObject;
    public GameObject centralLamp;
    public GameObject lightLamp;
    public GameObject clownAqua;
    public GameObject clownEyes;

    private float moveSpeedInMeters;
    public float walkDuration;
    public float clownAnimationTime;

    public string stringWhatToDo;
    public AbstractHint hint;
    public Collider2D incorrectCollider;

    private state_processor states;

    void Start()
    {
        chedderWalking.SetActive(true);
        chedderWalking.GetComponent<Animator>().SetTrigger("walk_park_hat");
        // Starting from float.MinValue makes the loop pick the fastest parallaxer speed.
        moveSpeedInMeters = float.MinValue;

        foreach (parallaxer p in GetComponents<parallaxer>())
        {
            p.enabled = true;
            moveSpeedInMeters = Mathf.Max(p.moveSpeedInMeters, moveSpeedInMeters);
        }

        states = new state_processor();
        states.addState("WALK_FREE");
        states.addState("GOTO_TENT");
        states.addState("LAMP_TOUCH");
        states.addState("WAIT_CLOWN");
        states.addState("WAIT_SOUND");
    }

    void Update()
    {
        states.updateTime(Time.deltaTime);

        if (states.noStates())
        {
            this.enabled = false;
            GetComponent<theme7_activity17_balloons>().enabled = true;
            return;
        }

        // Going by the addState order, only WALK_FREE and GOTO_TENT scroll camera and Cheddar.
        if (states.stateNumber() < 2)
        {
            Vector3 movement = new Vector3(Time.deltaTime * moveSpeedInMeters, 0, 0);
            Camera.main.transform.position += movement;
            chedderWalking.transform.position += movement;
        }

        if (states.stateName() == "WALK_FREE")
        {
            if (states.stateTime() > walkDuration)
            {
                // Places the clown scene getCameraWidth() to the right of the camera's x;
                // GOTO_TENT then waits for the camera to pass it.
                clownScene.transform.position = new Vector3(Camera.main.transform.position.x + camera_utils.getCameraWidth(), clownScene.transform.position.y, clownScene.transform.position.z);
                clownScene.SetActive(true);
                states.nextState(true);
            }
        }

        if (states.stateName() == "GOTO_TENT")
        {
            if (clownScene.transform.position.x < Camera.main.transform.position.x)
            {
                states.nextState(true);
                // On arrival Cheddar's walk animation stops and the parallax layers are disabled.
                chedderWalking.GetComponent<Animator>().SetTrigger("stop_walk");

                foreach (parallaxer p in GetComponents<parallaxer>())
                {
                    p.enabled = false;
                }

            }
        }

        if (states.stateName() == "LAMP_TOUCH")
        {
            if (states.firstPass())
            {
                hint_system.SetHints(new AbstractHint[] {hint});
                GetComponent<visual_manager>().play("clown_task", 0, float.MaxValue);
            }

            // Checks while the button is held, not only on press, and uses OverlapPointAll so the
            // lamp is found even when other colliders overlap the point.
            if (Input.GetMouseButton(0))
            {
                Vector3 touchPt = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Collider2D[] hitColliders = Physics2D.OverlapPointAll(new Vector2(touchPt.x, touchPt.y));
                if (hitColliders.Any(x => x.gameObject == centralLamp))
                {
                    hint_system.ClearHints();
                    lightLamp.SetActive(true);
                    clownEyes.SetActive(false);
                    clownAqua.GetComponent<Animator>().enabled = true;

                    GetComponent<visual_manager>().playSoundEffect("theme_park_button_press", 0.25f);

                    states.nextState(true);
                }

                else if(hitColliders.Any(x => x == incorrectCollider))
                {
                    // This runs on every frame the button stays held over incorrectCollider,
                    // asking for try_again each time.
                    GetComponent<visual_manager>().play("try_again", 0, float.MaxValue);
                }
            }
        }

        if (states.stateName() == "WAIT_CLOWN")
        {
            if (states.firstPass())
            {
                GetComponent<visual_manager>().play("clown_won", 0, float.MaxValue);
            }

            // Advances on the first frame visual_manager reports nothing playing.
            states.nextState(!GetComponent<visual_manager>().isPlaying());
        }

        if (states.stateName() == "WAIT_SOUND")
        {
            if (states.firstPass())
            {
                // The reward is granted once; the state ends when the player is no longer being
                // rewarded.
                rewards_system.GetInstance().Reward(reward_enum.Game_17_4);
            }

            states.nextState(!rewards_system.GetInstance().IsPlayerRewardingNow());
        }
    }
}
