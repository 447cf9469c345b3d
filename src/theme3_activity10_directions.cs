/*
 * Runs one direction-choice round. It spawns a scene prefab centred on the camera and four arrow
 * controls around the camera centre, then waits for a press on the arrow matching the serialized
 * direction. Several copies can sit on one GameObject, chained by sceneNumber: a correct press
 * enables the copy numbered one higher and retires this one, while the last copy goes on to a
 * reward and a scene-change request. Update walks a StateProcessor through Appear,
 * WaitBeforeActivity and Activity, then Reward and GotoNextScene, with Fail inserted after a wrong
 * press.
 */
using UnityEngine;

public class theme3_activity10_directions : MonoBehaviour
{
    private enum States
    {
        Appear,
        WaitBeforeActivity,
        Activity,
        Fail,
        Reward,
        GotoNextScene,
    }

    private enum Direction
    {
        UP, DOWN, LEFT, RIGHT
    }

    [SerializeField] private string arrowTagName;
    [SerializeField] private GameObject scenePrefab;
    private GameObject sceneObject;
    /// <summary>
    /// describeResource plays on the first Activity entry; failResource plays on each later entry
    /// after a wrong press.
    /// </summary>
    [SerializeField] private string describeResource = string.Empty, failResource = string.Empty;
    [SerializeField] private string initialResource;
    [SerializeField] private float waitDuration;
    /// <summary>
    /// Orders copies of this component on one GameObject; a correct press hands over to the copy
    /// numbered one higher.
    /// </summary>
    public int sceneNumber;
    [SerializeField] private Direction direction;
    /// <summary>
    /// Chooses between highlighting the correct arrow directly and pointing at it through the hint
    /// below.
    /// </summary>
    [SerializeField] private bool showRedArrow;
    [SerializeField] private highlight_game_objects_hint hint; //for green arror
    [SerializeField] private GameObject leftArrowPrefab;
    [SerializeField] private GameObject rightArrowPrefab;
    [SerializeField] private GameObject downArrowPrefab;
    [SerializeField] private GameObject upArrowPrefab;
    [SerializeField] private string effectId;
    [SerializeField]private float effectRepeatTime;

    private StateProcessor<States> stateProcessor = new StateProcessor<States>();
    private GameObject leftControl;
    private GameObject upControl;
    private GameObject rightControl;
    private GameObject downControl;
    private GameObject correctArrowControl;
    private visual_manager visualManager;
    /// <summary>
    /// Set on the first Activity entry so that later entries play failResource instead.
    /// </summary>
    private bool describeResourcePlayed;

    private repeat_sound_effect effectRepeat;


    private void Start()
    {
        visualManager = GetComponent<visual_manager>();
        // The scene prefab keeps its own y, z and rotation but is centred horizontally on the
        // camera.
        sceneObject =
            Instantiate(scenePrefab, new Vector3(Camera.main.transform.position.x, scenePrefab.transform.position.y,
                                                 scenePrefab.transform.position.z), scenePrefab.transform.rotation) as GameObject;


        // Each arrow sits offsetLength from the camera centre: the orthographic size minus the
        // right arrow's collider height. For example, size 5 and height 1 place the arrows 4 units
        // left, right, up and down. All four arrows use the right arrow's collider for this.
        float offsetLength = Camera.main.orthographicSize - rightArrowPrefab.GetComponent<BoxCollider2D>().size.y;
        float xCameraPosition = Camera.main.transform.position.x;
        float yCameraPosition = Camera.main.transform.position.y;
        Vector2 leftOffset = new Vector2(xCameraPosition - offsetLength, yCameraPosition);
        leftControl = Instantiate(leftArrowPrefab, leftOffset, leftArrowPrefab.transform.rotation) as GameObject;
        Vector2 rightOffset = new Vector2(xCameraPosition + offsetLength, yCameraPosition);
        rightControl = Instantiate(rightArrowPrefab, rightOffset, rightArrowPrefab.transform.rotation) as GameObject;
        Vector2 upOffset = new Vector2(xCameraPosition, yCameraPosition + offsetLength);
        upControl = Instantiate(upArrowPrefab, upOffset, upArrowPrefab.transform.rotation) as GameObject;
        Vector2 downOffset = new Vector2(xCameraPosition, yCameraPosition - offsetLength);
        downControl = Instantiate(downArrowPrefab, downOffset, downArrowPrefab.transform.rotation) as GameObject;
        // Must run after all four arrows exist, since it returns one of those instances for the
        // later press comparison.
        correctArrowControl = determineTargetControl();

        // Fail is not in the initial list; Activity inserts it only after a wrong press.
        stateProcessor.addStates(States.Appear, States.WaitBeforeActivity, States.Activity, States.Reward,States.GotoNextScene);

        // Sound-effect repetition is added only when an effect id is set, and it goes on the scene
        // object rather than on this GameObject.
        if (effectId != string.Empty)
        {
            effectRepeat = sceneObject.AddComponent<repeat_sound_effect>();
            effectRepeat.repeatTimes = 0;
            effectRepeat.visualManager = visualManager;
            effectRepeat.effectId = effectId;
            effectRepeat.repeatTime = effectRepeatTime;
        }

       
    }

    /// <summary>
    /// Maps the serialized direction to its arrow instance; an unmapped value throws a
    /// UnityException.
    /// </summary>
    private GameObject determineTargetControl()
    {
        switch (direction)
        {
            case Direction.DOWN:
                return downControl;
            case Direction.LEFT:
                return leftControl;
            case Direction.RIGHT:
                return rightControl;
            case Direction.UP:
                return upControl;
            default:
                throw new UnityException("not all directions handled");
        }
    }

    private void Update()
    {
        // Nothing is done once every state has been consumed.
        if (stateProcessor.noStates())
        {
            return;
        }

        switch (stateProcessor.stateName())
        {
            case States.Appear:
                
                if (stateProcessor.firstPass() && initialResource.Length > 0)
                {
                    visualManager.play(initialResource, 0.0f, float.MaxValue);
                }
                // Appear waits while an enabled appear_object remains on the scene object, then
                // waits until the visual manager stops playing.
                if (sceneObject.GetComponent<appear_object>() != null && sceneObject.GetComponent<appear_object>().enabled)
                {
                    ;
                }
                else if (!visualManager.isPlaying())
                {
                    stateProcessor.nextState();
                }
                break;
            case States.WaitBeforeActivity:
                // Only checkStateTime with waitDuration handles this state; nothing else here
                // moves it on.
                stateProcessor.checkStateTime(waitDuration);
                break;
            case States.Activity:
                if (stateProcessor.firstPass())
                {
                    // Re-entries after a Fail leave the earlier highlight or hint as it was.
                    if (describeResourcePlayed)
                    {
                        visualManager.play(failResource, 0.0f, float.MaxValue);
                    }
                    else
                    {
                        visualManager.play(describeResource, 0.0f, float.MaxValue);
                        describeResourcePlayed = true;

                        // Either the correct arrow is highlighted directly, or the shared hint is
                        // reset to target only that arrow and registered with hint_system.
                        if (showRedArrow)
                        {
                            correctArrowControl.GetInterface<IGameObjectHighlight>().Highlight();
                        }
                        else
                        {
                            hint.ClearCollectionOfTargetGameObjects();
                            hint.AddNewTargetGameObject(correctArrowControl);
                            hint_system.SetHints(hint);
                        }
                        
                    }
                }

                // Presses are read on every frame of Activity, even while the description is still
                // playing; only colliders tagged arrowTagName count.
                Collider2D target = InputUtils.GetPressedCollider();

                if (target != null && target.tag == arrowTagName)
                {
                    if (target.gameObject == correctArrowControl)
                    {

                        // Looks among sibling copies of this component for the one numbered
                        // sceneNumber + 1 to hand over to.
                        theme3_activity10_directions nextScript = null;
                        foreach (theme3_activity10_directions t in GetComponents<theme3_activity10_directions>())
                        {
                            if (t.sceneNumber == sceneNumber + 1)
                            {
                                nextScript = t;
                                break;
                            }
                        }
                        // Handing over starts disappear_object on this scene object and enables
                        // the next copy, whose Start creates its own scene and arrows.
                        if (null != nextScript)
                        {
                            sceneObject.GetComponent<disappear_object>().enabled = true;
                            nextScript.enabled = true;
                        }
                        else
                        {
                            // The last copy keeps its arrows and scene object and moves on to
                            // Reward; the return skips updateTime for this frame.
                            stateProcessor.nextState();
                            return;
                        }
                        // After a handover the arrows and hints are removed and this copy stops
                        // updating; its scene object is left to disappear_object.
                        Destroy(leftControl);
                        Destroy(rightControl);
                        Destroy(upControl);
                        Destroy(downControl);
                        hint_system.ClearHints();
                        enabled = false;
                    }
                    else
                    {
                        // A wrong arrow inserts Fail and moves into it; presses on untagged
                        // colliders are ignored.
                        stateProcessor.insertState(States.Fail);
                        stateProcessor.nextState();
                    }
                }
                break;
            case States.Fail:
                if (stateProcessor.firstPass())
                {
                    // Fail plays a fixed clip regardless of failResource, then removes itself and
                    // returns to Activity, where describeResourcePlayed is already set.
                    visualManager.play("incorrect_canyon_target1", 0.0f, float.MaxValue);
                }
                if (!visualManager.isPlaying())
                {
                    stateProcessor.removeCurrentState();
                    stateProcessor.moveTo(States.Activity);
                }
                break;
            case States.Reward:
                if (stateProcessor.firstPass())
                {
                    // The reward is granted once; returning here skips updateTime on this first
                    // frame.
                    rewards_system.GetInstance().Reward(reward_enum.Game_10);
                    visualManager.play("arrive_japan", 0.0f, 5.5f);
                    return;
                }
                else if (!rewards_system.GetInstance().IsPlayerRewardingNow())
                {
                    // Once the rewards system is idle, whether arrive_japan has stopped is passed
                    // to nextState as its condition.
                    stateProcessor.nextState(!visualManager.isPlaying("arrive_japan"));
                }
                break;
            case States.GotoNextScene:
                // Requests the scene change, then calls nextState after this final listed state.
                scene_event_dispatcher.RequestSceneChange();
                stateProcessor.nextState();
                break;
        }
        stateProcessor.updateTime();
    }
}
