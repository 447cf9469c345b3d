/*
 * Runs a shooting round with four targets that slide in from beyond the top or bottom screen edge,
 * then asks for twelve shots in the order of shotDirections. Each announced direction highlights
 * its target during the first four shots and uses secondPartHint afterwards. A tap on the right
 * target leaves a random bullet trace and advances the counter. When all shots are done, it clears
 * the traces, grants a reward, starts the target-tastic clip and hands over to
 * theme3_cut2_walk_further along with the targets to destroy.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;

public class theme3_activity9_shot : MonoBehaviour
{
    private enum Direction
    {
        LEFT, RIGHT, UP, DOWN
    }

    /// <summary>
    /// Twelve shots: entries 0 to 3 form the highlighted first part and cover each direction once,
    /// and entries 4 to 11 form the hinted second part.
    /// </summary>
    Direction[] shotDirections = {
        Direction.UP, Direction.DOWN, Direction.LEFT, Direction.RIGHT,
        Direction.UP, Direction.LEFT, Direction.RIGHT, Direction.DOWN,
        Direction.LEFT, Direction.UP, Direction.DOWN, Direction.RIGHT,
    };

    public GameObject targetLeftPrefab;
    public GameObject targetRightPrefab;
    public GameObject targetUpPrefab;
    public GameObject targetDownPrefab;
    private bool appearTargets = true; //to smightly show model targtes appearing before beggin to play
    private GameObject targetLeftObject;
    private GameObject targetRightObject;
    private GameObject targetUpObject;
    private GameObject targetDownObject;
    public GameObject canyonPrefab;
    private GameObject currentTarget;
    public GameObject[] bulletTraces;
    private List<GameObject> bulletsShot;
    private GameObject hill;
    public AbstractHint firstPartHint;
    public highlight_game_objects_hint secondPartHint; //hint texts that will hint again after each wrong attemp
    Hashtable shotTexts;
    int targetShotsCounter;
    /// <summary>
    /// True when a direction should be announced; it starts true, and any tap on a western_target
    /// sets it again.
    /// </summary>
    private bool shotDone = true;
    private Vector3 leftStartTargetPos, leftPos;
    private Vector3 upStartTargetPos, upPos;
    private Vector3 rightStartTargetPos, rightPos;
    private Vector3 downStartTargetPos, downPos;
    private float timer = 0.0f;
    visual_manager visualManager;
    private bool speechStarted = false;
    // Use this for initialization
    void Start()
    {
        visualManager = GetComponent<visual_manager>();
        
        bulletsShot = new List<GameObject>();
        shotTexts = new Hashtable();
        shotTexts.Add(Direction.LEFT, "left");
        shotTexts.Add(Direction.RIGHT, "right");
        shotTexts.Add(Direction.UP, "up");
        shotTexts.Add(Direction.DOWN, "down");
        targetShotsCounter = 0;

        float cameraX = Camera.main.transform.position.x;
        float cameraY = Camera.main.transform.position.y;
        float orthSize = Camera.main.orthographicSize;
        
        //target left
        leftPos = new Vector3(cameraX - camera_utils.getCameraWidth()*0.5f + targetLeftPrefab.renderer.bounds.size.x*0.5f + targetLeftPrefab.transform.position.x, cameraY, 0.0f);
        // The resting x puts the target's left edge on the screen's left edge, shifted by the
        // prefab's own x, and the target starts just above the top edge. For example, camera x 0,
        // width 10, target width 2 and prefab x 0 give x = -5 + 1 = -4.
        leftStartTargetPos = leftPos;
        leftStartTargetPos.y = cameraY + orthSize + targetLeftPrefab.renderer.bounds.extents.y;
        targetLeftObject = Instantiate(targetLeftPrefab, leftStartTargetPos, Quaternion.identity) as GameObject;
        
        //target right
        rightPos = new Vector3(cameraX + camera_utils.getCameraWidth() * 0.5f - targetRightPrefab.renderer.bounds.size.x * 0.5f + targetRightPrefab.transform.position.x, cameraY, 0.0f);
        // Mirrors the left target against the right screen edge, also starting above the top edge.
        rightStartTargetPos = rightPos;
        rightStartTargetPos.y = cameraY + orthSize + targetRightPrefab.renderer.bounds.extents.y;
        targetRightObject = Instantiate(targetRightPrefab, rightStartTargetPos, Quaternion.identity) as GameObject;

        //target up
        upPos = new Vector3(cameraX, cameraY + orthSize - targetUpPrefab.renderer.bounds.size.y * 0.5f, 0.0f);
        // The up target rests touching the top edge and starts fully above it.
        upStartTargetPos = upPos;
        upStartTargetPos.y = cameraY + orthSize + targetUpPrefab.renderer.bounds.extents.y;
        targetUpObject = Instantiate(targetUpPrefab, upStartTargetPos, Quaternion.identity) as GameObject;

        //target down
        downPos = new Vector3(cameraX, cameraY + targetDownPrefab.renderer.bounds.size.y * 0.5f - orthSize, 0.0f);
        // The down target rests touching the bottom edge and starts fully below it.
        downStartTargetPos = downPos;
        downStartTargetPos.y = cameraY - orthSize - targetDownPrefab.renderer.bounds.extents.y;
        targetDownObject = Instantiate(targetDownPrefab, downStartTargetPos, Quaternion.identity) as GameObject;
    }

    public void prepareNextScene()
    {
        // The canyon is created here and stored in theme3_cut2_walk_further's canyonObject field.
        var canyon = Instantiate(canyonPrefab) as GameObject;
        GetComponent<theme3_cut2_walk_further>().canyonObject = canyon;
    }

    // Update is called once per frame
    void Update()
    {
        // For 1.25 s all four targets slide from their start points to their resting places, so at
        // timer 0.625 each is halfway. Input is ignored until the slide ends.
        if (appearTargets)
        {
            timer += Time.deltaTime;
            targetLeftObject.transform.position = Vector3.Lerp(leftStartTargetPos, leftPos, timer / 1.25f);
            targetRightObject.transform.position = Vector3.Lerp(rightStartTargetPos, rightPos, timer / 1.25f);
            targetUpObject.transform.position = Vector3.Lerp(upStartTargetPos, upPos, timer / 1.25f);
            targetDownObject.transform.position = Vector3.Lerp(downStartTargetPos, downPos, timer / 1.25f);
            if (timer > 1.25f)
            {
                appearTargets = false;
            }
            return;
        }

        // correct_target starts once; the direction announcement below waits until it stops
        // playing.
        if (!speechStarted)
        {
            visualManager.play("correct_target", 0.0f, float.MaxValue);
            speechStarted = true;
        }
        //show shot direction
        if (shotDone && !visualManager.isPlaying())
        {
            // Speaks the direction for the current shot; this repeats after a wrong tap because
            // the counter stays put.
            visualManager.play(shotTexts[shotDirections[targetShotsCounter]] as string, 0.0f, float.MaxValue);
            shotDone = false;
            // firstPartHint is registered only during the first four shots.
            if (isFirstPartOfActivity())
            {
                hint_system.SetHints(firstPartHint);
            }
            //select target
            switch (shotDirections[targetShotsCounter])
            {
                case Direction.LEFT:
                    prepareTarget(targetLeftObject);
                    break;
                case Direction.UP:
                    prepareTarget(targetUpObject);
                    break;
                case Direction.RIGHT:
                    prepareTarget(targetRightObject);
                    break;
                case Direction.DOWN:
                    prepareTarget(targetDownObject);
                    break;
            }
        }
        else if (!visualManager.isPlaying() && Input.GetMouseButtonDown(0)) //place target for shot
        {
            Vector3 mousePos = (Camera.main.ScreenToWorldPoint(Input.mousePosition));
            Collider2D[] colliders = Physics2D.OverlapPointAll(new Vector2(mousePos.x, mousePos.y));
            foreach (var collider in colliders)
            {
                if (collider.gameObject.tag == "western_target")
                {
                    // Any target tap, right or wrong, sets shotDone, so the current or the next
                    // direction is announced.
                    shotDone = true;
                    if (collider.gameObject == currentTarget)
                    {
                        Vector2 pos = new Vector2(mousePos.x, mousePos.y);
                        visualManager.playSoundEffect("western_goal", 0.25f);
                        bulletsShot.Add(Instantiate(bulletTraces[UnityEngine.Random.Range(0, bulletTraces.Length)], pos, Quaternion.identity) as GameObject);
                        targetShotsCounter++;
                        currentTarget.GetInterface<IGameObjectHighlight>().RemoveHighlight();
                        // After the fourth hit continue_shot plays, so the fifth direction waits
                        // until it ends.
                        if(targetShotsCounter==4)
                        {
                            visualManager.play("continue_shot", 0.0f, float.MaxValue);
                        }
                        hint_system.ClearHints();
                    }
                    else
                    {
                        visualManager.play("incorrect_directions", 0.0f, float.MaxValue);
                    }
                }
            }
        }

        //all bullets have been shat start other scene
        if (targetShotsCounter == shotDirections.Length)
        {
            foreach (var bullet in bulletsShot)
            {
                Destroy(bullet);
            }
            enabled = false;
            var scene = GetComponent<theme3_cut2_walk_further>();
            scene.enabled = true;
            // theme3_cut2_walk_further starts its comics once half of this clip's length has
            // played.
            visualManager.play("target-tastic", 0.0f, float.MaxValue);
            rewards_system.GetInstance().Reward(reward_enum.Game_09);
            //targets will be destroyed in another scene
            scene.targetsToDestroy.Add(targetUpObject);
            scene.targetsToDestroy.Add(targetLeftObject);
            scene.targetsToDestroy.Add(targetDownObject);
            scene.targetsToDestroy.Add(targetRightObject);
        }
    }

    /// <summary>
    /// Shots 0 to 3 form the first part.
    /// </summary>
    private bool isFirstPartOfActivity()
    {
        return targetShotsCounter < 4;
    }

    /// <summary>
    /// Remembers the target the next tap must hit and marks it with a highlight or the second-part
    /// hint, depending on the shot count.
    /// </summary>
    private void prepareTarget(GameObject target)
    {
        if (isFirstPartOfActivity())
        {
            target.GetInterface<IGameObjectHighlight>().Highlight();
        }
        else
        {
            setSecondPartHint(target);
        }
        currentTarget = target;
    }

    private void setSecondPartHint(GameObject target)
    {
        secondPartHint.ClearCollectionOfTargetGameObjects();
        secondPartHint.AddNewTargetGameObject(target);
        hint_system.SetHints(secondPartHint);
    }
}
