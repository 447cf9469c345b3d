/*
 * Drives the ladybug cutscene once the rocket cutscene enables it. The mouse walks with the camera
 * while parallax layers scroll, stops at a sign, waits for the player to touch three ladybugs,
 * collects a reward, walks on and finally looks down before the next scene is requested. Six named
 * states run in order through a state_processor, using firstPass for one-time setup and stateTime
 * for timing. Clouds are held still whenever the walk moves the camera and set flying during each
 * stop. The hints dictionary and ladybugsWhichShouldBeTouched shrink together as bugs are found,
 * and the counter shows how many remain.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class theme10_cut2_parallax : MonoBehaviour
{
    /// <summary>
    /// Written by theme10_cut1_rocket before it enables this component and read in Start, which
    /// runs on first enable, so the value is already in place.
    /// </summary>
    public Vector3 initialChedderPosition;
    public GameObject sceneContainer;
    public GameObject roadParent;
    public GameObject ladybugChedder;
    public GameObject chedderTurn;
    public GameObject chedderShow;
    public GameObject chedderMouth;
    public float moveSpeedInMeters;
    public float walkDuration;
    public float walkFurtherDuration;
    public float waitLookDuration;
    public GameObject ladyBugOne;
    public GameObject ladyBugTwo;
    public GameObject ladyBugSign;
    public AbstractHint lady1Hint;
    public AbstractHint lady2Hint;
    public AbstractHint lady3Hint;
    public TextMesh ladybugCounter;
    /// <summary>
    /// Ladybugs still to be found; the first three are paired with lady1Hint to lady3Hint in Start,
    /// and entries are removed as they are touched.
    /// </summary>
    [SerializeField] private List<Collider2D> ladybugsWhichShouldBeTouched;
    /// <summary>
    /// Collider whose touch counts as a wrong pick, but only when it is the sole collider under the
    /// click.
    /// </summary>
    [SerializeField] private Collider2D incorrectColliderForLadybugs;


    private state_processor states;

    /// <summary>
    /// Keeps the found_ladybug clip to a single play during goto_sign.
    /// </summary>
    private bool foundPlayed;

    /// <summary>
    /// Maps each untouched ladybug collider to its hint; the values feed hint_system.
    /// </summary>
    private Dictionary<Collider2D, AbstractHint> hints = new Dictionary<Collider2D, AbstractHint>();

    private void Start()
    {
        scene_event_dispatcher.SetupNextSceneLoad("gf_theme10_mirror", -1);
        ladybugChedder.SetActive(true);
        ladybugChedder.transform.position = initialChedderPosition;
        // Every parallaxer on this object is switched on with the same speed the mouse and camera
        // move at.
        foreach (parallaxer item in GetComponents<parallaxer>())
        {
            item.enabled = true;
            item.moveSpeedInMeters = moveSpeedInMeters;
        }
        // Dictionary.Add throws on a repeated key, so the first three list entries must be
        // distinct colliders.
        hints.Add(ladybugsWhichShouldBeTouched[0], lady1Hint);
        hints.Add(ladybugsWhichShouldBeTouched[1], lady2Hint);
        hints.Add(ladybugsWhichShouldBeTouched[2], lady3Hint);
        states = new state_processor();
        states.addState("walk");
        states.addState("goto_sign");
        states.addState("bugs_touch");
        states.addState("wait_reward");
        states.addState("walk_further");
        states.addState("wait_look");
        // Clouds hold still while the camera walks and move again only when the walk stops.
        controlClouds(false);
    }

    /// <summary>
    /// Searches the scene for every theme10_clouds_move on each call and sets its flying flag.
    /// </summary>
    private void controlClouds(bool fly)
    {
        foreach (var item in FindObjectsOfType<theme10_clouds_move>())
        {
            item.Fly(fly);
        }
    }

    private void Update()
    {
        states.updateTime(Time.deltaTime);
        if (states.noStates())
        {
            this.enabled = false;
            scene_event_dispatcher.RequestSceneChange();
            return;
        }
        // The same per-frame offset moves both mouse and camera, so the mouse keeps its place on
        // screen: at 2 m/s and 0.02 s, both shift 0.04 units right.
        Vector3 movementOffset = new Vector3(Time.deltaTime * moveSpeedInMeters, 0, 0);
        if (states.stateName() == "walk")
        {
            ladybugChedder.transform.position += movementOffset;
            Camera.main.transform.position += movementOffset;
            if (states.stateTime() > walkDuration)
            {
                // Ladybug one starts just beyond the right edge of the view (camera x plus half
                // the view width plus half its own width) at the mouse's lower edge. The sign goes
                // 1.25 view widths ahead at the bottom of the view, and ladybug two keeps its x
                // and only takes the mouse's lower edge as y.
                ladyBugOne.transform.position = new Vector3(Camera.main.transform.position.x + camera_utils.getCameraWidth() * 0.5f + ladyBugOne.renderer.bounds.size.x*0.5f, ladybugChedder.transform.position.y - ladybugChedder.GetRendererBounds().extents.y);
                ladyBugOne.SetActive(true);
                ladyBugSign.transform.position = new Vector3(Camera.main.transform.position.x + camera_utils.getCameraWidth() * 1.25f, Camera.main.transform.position.y  - Camera.main.orthographicSize);
                ladyBugTwo.transform.position = new Vector3(ladyBugTwo.transform.position.x, ladybugChedder.transform.position.y - ladybugChedder.GetRendererBounds().extents.y);
                ladyBugSign.SetActive(true);
                states.nextState(true);
                return;
            }
        }
        if (states.stateName() == "goto_sign")
        {
            if (ladybugChedder.transform.position.x > ladyBugOne.transform.position.x && !foundPlayed)
            {
                foundPlayed = true;
                GetComponent<visual_manager>().play("found_ladybug");
            }
            states.firstPass();
            ladybugChedder.transform.position += movementOffset;
            Camera.main.transform.position += movementOffset;
            // The stop triggers once the mouse is more than two of its own widths past the sign.
            // The turning sprite replaces the walking one at a fixed offset that walk_further
            // subtracts again, so the walking mouse returns where it left.
            if (ladybugChedder.transform.position.x - 2*ladybugChedder.GetRendererBounds().size.x > ladyBugSign.transform.position.x)
            {
                parallaxer.StopParallaxers(gameObject);
                controlClouds(true);
                ladybugChedder.GetComponent<Animator>().SetTrigger("stay_p1theme10");
                ladybugChedder.SetActive(false);
                chedderTurn.SetActive(true);
                chedderTurn.transform.position = ladybugChedder.transform.position + new Vector3(3.7f, -0.9f);
                states.nextState(true);
                return;
            }
        }
        if (states.stateName() == "bugs_touch")
        {
            if (states.firstPass())
            {
                hint_system.SetHints(hints.Values.ToArray());
            }
            // From one second into the state, the mouth is shown and find_more plays; the
            // activeSelf check makes that happen once.
            if (states.stateTime() > 1)
            if (!chedderMouth.activeSelf)
            {
                chedderMouth.SetActive(true);
                GetComponent<visual_manager>().play("find_more");
            }
            if (Input.GetMouseButtonDown(0))
            {
                Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // Several colliders can overlap the point, but only the first one still in the
                // list is taken, so one click removes at most one ladybug.
                Collider2D[] colliders = Physics2D.OverlapPointAll(new Vector2(mousePosition.x,mousePosition.y));
                bool ladybugWasTouched = false;
                foreach (Collider2D item in colliders)
                {
                    if (ladybugsWhichShouldBeTouched.IndexOf(item) != -1)
                    {
                        ladybugsWhichShouldBeTouched.Remove(item);
                        StartCoroutine(blinkAndDisable(item.gameObject));
                        // Hints are rebuilt from the remaining entries and stay cleared when none
                        // are left. The counter shows what is left: touching the first of three
                        // sets it to 2.
                        hint_system.ClearHints();
                        hints.Remove(item);
                        if (hints.Count > 0)
                        {
                            hint_system.SetHints(hints.Values.ToArray());
                        }
                        ladybugCounter.text = hints.Count.ToString();
                        ladybugWasTouched = true;
                        break;
                    }
                }
                // Wrong-pick feedback needs both a miss and a click that hits the incorrect
                // collider alone.
                if (!ladybugWasTouched && (colliders.Length == 1) && colliders[0] == incorrectColliderForLadybugs)
                {
                    GetComponent<visual_manager>().play("incorrect_ladybirds");
                }
            }
            // With every ladybug found, the king clip and the reward start in the same frame and
            // the state advances.
            if (ladybugsWhichShouldBeTouched.Count == 0)
            {
                GetComponent<visual_manager>().play("king_waiting");
                rewards_system.GetInstance().Reward(reward_enum.Game_20);
                states.nextState(true);
            }
        }
        if (states.stateName() == "wait_reward")
        {
            if (states.firstPass())
            {
                chedderMouth.SetActive(false);
                chedderTurn.GetComponent<cheddar_turn_backwards>().enabled = true;
            }
            // Moves on only when the reward has finished and at least one second has passed in
            // this state.
            states.nextState(!rewards_system.GetInstance().IsPlayerRewardingNow() && states.stateTime() > 1);
        }
        if (states.stateName() == "walk_further")
        {
            if (states.firstPass())
            {
                controlClouds(false);
                ladybugChedder.SetActive(true);
                ladybugChedder.GetComponent<Animator>().SetTrigger("walk_p1theme10");
                chedderTurn.SetActive(false);
                // Reverses the offset applied in goto_sign; the parallaxers resume with the speed
                // set in Start.
                ladybugChedder.transform.position = chedderTurn.transform.position - new Vector3(3.7f, -0.9f);
                foreach (parallaxer item in GetComponents<parallaxer>())
                {
                    item.enabled = true;
                }
            }
            ladybugChedder.transform.position += movementOffset;
            Camera.main.transform.position += movementOffset;
            // The walk ends only after walkFurtherDuration and once king_waiting has stopped, so
            // it can run longer than the set duration.
            if (states.stateTime() > walkFurtherDuration && !GetComponent<visual_manager>().isPlaying("king_waiting"))
            {
                // chedderShow takes the mouse's x and uses its own authored y as an offset above
                // the mouse's lower edge. The walking mouse is then destroyed and scrolling stops.
                chedderShow.transform.position = new Vector3(ladybugChedder.transform.position.x, ladybugChedder.transform.position.y + chedderShow.transform.position.y - ladybugChedder.GetRendererBounds().extents.y);
                chedderShow.SetActive(true);
                chedderShow.GetComponent<Animator>().enabled = true;
                GetComponent<visual_manager>().play("look_down");
                Destroy(ladybugChedder);
                foreach (parallaxer item in GetComponents<parallaxer>())
                {
                    item.enabled = false;
                }
                states.nextState(true);
            }
        }
        if (states.stateName() == "wait_look")
        {
            if (states.firstPass())
            {
                controlClouds(true);
            }
            // After this state the queue is empty, so the next Update disables the component and
            // requests gf_theme10_mirror.
            if (states.stateTime() > waitLookDuration && !GetComponent<visual_manager>().isPlaying())
            { 
                states.nextState(true);
            }
        }
    }

    /// <summary>
    /// Blinks the object three times, 0.3 seconds off then 0.3 seconds on, for 1.8 seconds, then
    /// leaves it inactive. The parameter hides the component's own gameObject property, so only the
    /// touched ladybug toggles.
    /// </summary>
    private IEnumerator blinkAndDisable(GameObject gameObject)
    {
        for (int i = 0; i < 3; ++i)
        {
            gameObject.SetActive(false);
            yield return new WaitForSeconds(0.3f);
            gameObject.SetActive(true);
            yield return new WaitForSeconds(0.3f);
        }
        gameObject.SetActive(false);
    }
}
