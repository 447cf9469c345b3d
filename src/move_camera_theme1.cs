/*
 * Runs a scrolling side-view scene as a state machine in Update, driven by finished voice clips,
 * timers and taps. Start fits the camera to the scene, lays the road, and clones the scene strip
 * and three parallax layers to the right. While walking, the camera, light and character move
 * together, layers trail behind and recycle, and cycleScene extends the world at its right end.
 * After the arrow tap the camera pans to four shapes. Tapping the square gives a reward, runs the
 * tutorial, then shows a slideshow of square sides and corners, and finally requests the next
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class move_camera_theme1 : MonoBehaviour
{
    public GameObject roadObject;
    public GameObject snailObject;
    public GameObject redBrickObject;
    public GameObject roadBrickOne;
    public GameObject roadBrickTwo;

    public GameObject hillsObject;
    public GameObject mushroomsObject;
    public GameObject forest1Object;
    public GameObject forest2Object;
    public GameObject background;

    public GameObject arrowObject;
    public GameObject lightObject;

    public GameObject cheddarObject;
    public GameObject cheddarStayTurn;
    public GameObject cheddarMouth;

    public GameObject textObject;

    public GameObject gameCirclePrefab;
    public GameObject gameRectanglePrefab;
    public GameObject gameTrianglePrefab;
    public GameObject gameSquarePrefab;

    private GameObject gameCircleObject;
    private GameObject gameRectangleObject;
    private GameObject gameTriangleObject;
    private GameObject gameSquareObject;

    public GameObject bigSquarePrefab;

    private GameObject bigSquareObject;

    public GameObject[] squareSides;

    public GameObject[] squareCorners;


    /// <summary>
    /// World units per second that the camera, light and character move while walking; each
    /// parallax layer moves at this speed times (1 - its factor).
    /// </summary>
    public float moveSpeedInMeters;

    /// <summary>
    /// Deeper layers use higher powers of this value: forest1 uses f, forest2 f² and background f³.
    /// With f = 0.5 they move at 0.5, 0.75 and 0.875 of camera speed, so on screen they drift back
    /// at 0.5, 0.25 and 0.125 of it.
    /// </summary>
    public float parallaxFactor;

    /// <summary>
    /// Pan speed of the camera and light in GOTO_SQUARES.
    /// </summary>
    public float changeScreenSpeedInMeters;

    /// <summary>
    /// Brick count where the red brick first sits; walkedBricks also starts from it.
    /// </summary>
    public int firstBrickNumber;

    /// <summary>
    /// Number of brick widths the red brick jumps ahead each time the character passes it.
    /// </summary>
    public int bricksInStep;

    private int walkedBricks;

    /// <summary>
    /// Left edge of the current world strip. It starts at minus half of forest1's width and grows
    /// by one strip width on each cycleScene call. Mathf.Abs(startWorldMinX) * 2 serves as the
    /// strip width throughout.
    /// </summary>
    private float worldMinX;
    private float startWorldMinX;


    public float beforeArrowDuration;
    public float beforeRedBrickDuration;

    private float currentBeforeArrowDuration;
    /// <summary>
    /// Seconds since the last slide change in SHOW_SQUARES; it is reset to 0 on every slide.
    /// </summary>
    private float currentTimeForSquareScene;

    /// <summary>
    /// Each scenesQueue entry is an empty parent that holds one copy of road, hills and mushrooms.
    /// The other three lists hold standalone clones of one layer each, oldest first at index 0.
    /// </summary>
    private ArrayList scenesQueue;
    private ArrayList forest1Queue;
    private ArrayList forest2Queue;
    private ArrayList backgroundQueue;

    /// <summary>
    /// Counts cycleScene calls. The first two calls only add copies, so scenesQueue grows from 2 to
    /// 4 entries and then stays at 4, one destroyed for each one added.
    /// </summary>
    private int cycleIterator;

    /// <summary>
    /// Slide index running through squareSides and then squareCorners. Values from
    /// squareSides.Length upward address squareCorners.
    /// </summary>
    private int currentSquareSide;

    public float timeBetweenChangingSides;

    public GameObject squareHint;

    public p1t1_tutorial tutorial;

    [SerializeField]
    private List<AbstractHint> arrowButtonHints;

    [SerializeField]
    private AbstractHint squareHighlightHint;

    /// <summary>
    /// Update steps through these roughly in declaration order. PLAY_CORNERS is a one-frame detour
    /// that returns to SHOW_SQUARES.
    /// </summary>
    enum States
    {
        WALK_NOBRICK,
        TURN_CHEDDER,
        WALK_CHEDDER,
        CONTINUE_BUTTON_TASK_DESCRIPTION,
        TOUCH_ARROW,
        GOTO_SQUARES,
        SQUARES_TASK_DESCRIPTION,
        PLAY_SQUARES,
        Reward,
        ExtraStars,
        PrepareShow,
        SHOW_SQUARES,
        PLAY_CORNERS,
        PLAY_SPECIAL
    };

    States state;
    /// <summary>
    /// Makes sure "story" is started only once, and that its end is checked only after it has
    /// started.
    /// </summary>
    bool walkingSoundStarted = false;

    private visual_manager visualManager;

    /// <summary>
    /// Makes sure the corner explanation is inserted into the slideshow only once.
    /// </summary>
    bool playedCorners = false;

    /// <summary>
    /// Reset on entering TURN_CHEDDER, so it times the one-second turn.
    /// </summary>
    float currentTime = 0;

    /// <summary>
    /// The order matters. worldMinX must be known before the camera is placed and the road is
    /// built. startWorldMinX must be copied before initQueues and calculateRedBrickXPosition read
    /// it.
    /// </summary>
    void Start()
    {
        visualManager = GetComponent<visual_manager>();
        scene_event_dispatcher.SetupNextSceneLoad(scenes_enum.P1_1_angles);
        state = States.WALK_NOBRICK;

        // Assumes forest1 is centred at x 0. For example, a width of 38.4 gives worldMinX = -19.2.
        worldMinX = -parallaxer.getObjectBounds(forest1Object, true).size.x * 0.5f;

        // Sets the orthographic size so the visible width is 19.2 world units.
        Camera.main.orthographicSize = camera_utils.getCameraOrthographicSizeByWidth(19.2f);

        // Puts the view's left edge at worldMinX and its bottom edge at -height/2 of the
        // background (camera y minus orthographic size). Translate adds this to the current
        // position, so camera and light reach the point only if they start at the origin.
        var newPosition = new Vector3(worldMinX + camera_utils.getCameraWidth() * 0.5f,
                                            -background.renderer.bounds.size.y * 0.5f + Camera.main.orthographicSize);

        Camera.main.transform.Translate(newPosition);
        lightObject.transform.Translate(newPosition);

        walkedBricks = firstBrickNumber;

        road_creator.createRoad(worldMinX, roadObject, roadBrickOne, roadBrickTwo);

        startWorldMinX = worldMinX;

        // Translates by the difference so the red brick's x becomes
        // calculateRedBrickXPosition(firstBrickNumber) while y and z stay unchanged.
        redBrickObject.transform.Translate(new Vector3(calculateRedBrickXPosition(firstBrickNumber) - redBrickObject.transform.position.x, 0, 0));

        currentBeforeArrowDuration = currentTimeForSquareScene = 0;

        currentSquareSide = 0;

        cycleIterator = 0;

        initQueues(Mathf.Abs(startWorldMinX), getCopyTimesInQueue());

        // Places the walking character half a brick right of the view centre. The turning figure
        // is offset from it by a fixed (3.75, -0.925).
        cheddarObject.transform.position = new Vector3(Camera.main.transform.position.x + roadBrickOne.renderer.bounds.extents.x,
                                                       cheddarObject.transform.position.y, cheddarObject.transform.position.z);

        cheddarStayTurn.transform.position = cheddarObject.transform.position + new Vector3(3.75f, -0.925f);

        // Kept hidden until TURN_CHEDDER swaps it in for cheddarStayTurn.
        cheddarObject.SetActive(false);
    }

    private static int getCopyTimesInQueue()
    {
        return 2;
    }

    /// <summary>
    /// Copy i is shifted by 2 * i * halfWorldWidth on top of copyOneScene's and copyOneObject's
    /// base shift. With a half width of 19.2, copies get extra offsets of 0 and 38.4, tiling
    /// rightwards one strip apart.
    /// </summary>
    private void initQueues(float halfWorldWidth, int copyTimes)
    {
        scenesQueue = new ArrayList();
        for (int i = 0; i < copyTimes; i++)
        {
            scenesQueue.Add(new GameObject("scene cycle"));
            copyOneScene(scenesQueue[i] as GameObject, 2 * i * halfWorldWidth);
        }

        forest1Queue = new ArrayList();
        forest2Queue = new ArrayList();
        backgroundQueue = new ArrayList();

        for (int i = 0; i < copyTimes; i++)
        {
            forest1Queue.Add(copyOneObject(forest1Object, i*2*halfWorldWidth));
            forest2Queue.Add(copyOneObject(forest2Object, i * 2 * halfWorldWidth));
            backgroundQueue.Add(copyOneObject(background, i * 2 * halfWorldWidth));
        }
    }

    /// <summary>
    /// With absoluteX false, startX is relative and is shifted by Mathf.Abs(startWorldMinX) +
    /// Mathf.Abs(worldMinX). At Start both are 19.2 in the example, so copy 0 lands at x 38.4, just
    /// right of a prototype centred on 0. With absoluteX true, startX is used as is.
    /// </summary>
    private GameObject copyOneObject(GameObject objectToClone, float startX, bool absoluteX = false)
    {
        float actualX = startX;
        if (!absoluteX)
        {
            actualX += Mathf.Abs(startWorldMinX) + Mathf.Abs(worldMinX);
        }

        // The clone starts at x 0 and y 0 with the prototype's z and rotation, so its y is 0
        // whatever the prototype's y is.
        var newObject = Instantiate(objectToClone, new Vector3(0, 0, objectToClone.transform.position.z)
                                                    , objectToClone.transform.rotation) as GameObject;

        // Translate works in the clone's local axes, so the shift follows the clone's rotation.
        newObject.transform.Translate(new Vector3(actualX, 0, 0));

        return newObject;
    }

    /// <summary>
    /// Each of the three pieces is cloned at the origin, moved by actualX plus the prototype's own
    /// y, and parented to scene. Destroying scene therefore removes all three.
    /// </summary>
    private void copyOneScene(GameObject scene, float startX = 0)
    {
        float actualX = Mathf.Abs(startWorldMinX) + Mathf.Abs(worldMinX) + startX;

        var newRoad = Instantiate(roadObject, Vector3.zero, roadObject.transform.rotation) as GameObject;
        newRoad.transform.Translate(new Vector2(actualX, roadObject.transform.position.y));
        newRoad.transform.parent = scene.transform;

        var newHills = Instantiate(hillsObject, Vector3.zero, hillsObject.transform.rotation) as GameObject;
        newHills.transform.Translate(new Vector2(actualX, hillsObject.transform.position.y));
        newHills.transform.parent = scene.transform;

        var newMushrooms = Instantiate(mushroomsObject, Vector3.zero, mushroomsObject.transform.rotation) as GameObject;
        newMushrooms.transform.Translate(new Vector2(actualX, mushroomsObject.transform.position.y));
        newMushrooms.transform.parent = scene.transform;
    }

    /// <summary>
    /// Called when the camera's right edge reaches worldMinX plus one strip width. It appends a
    /// scene copy offset by one strip width per existing entry, then moves worldMinX one strip
    /// right so the walk limit advances.
    /// </summary>
    private void cycleScene()
    {
        // Drops the oldest scene copy from the third call on. Index 0 is always the leftmost copy
        // because copies are appended in order.
        if (cycleIterator > 1)
        {
            Destroy(scenesQueue[0] as GameObject);
            scenesQueue.RemoveAt(0);
        }

        cycleIterator += 1;
        scenesQueue.Add(new GameObject("scene cycle"));
        copyOneScene(scenesQueue[scenesQueue.Count - 1] as GameObject, Mathf.Abs(startWorldMinX) * 2 * (scenesQueue.Count - 1));

        worldMinX += Mathf.Abs(startWorldMinX) * 2;
    }

    /// <summary>
    /// Moves every clone by the same per-frame amount as its prototype. It then counts the clones
    /// whose right edge lies more than one camera width left of the camera centre, which is half a
    /// width beyond the screen's left edge.
    /// </summary>
    private void updateParallaxStack(ArrayList stack, float parallax, GameObject toClone)
    {
        int outObjectsCounter = 0;
        float currentRealRightX;
        foreach (var node in stack)
        {
            (node as GameObject).transform.Translate(new Vector3(Time.deltaTime * moveSpeedInMeters * (1 - parallax), 0, 0));
            // Takes the width from SpriteRenderer bounds when one is present, and otherwise from
            // MeshRenderer bounds.
            currentRealRightX = ((node as GameObject).GetComponent<SpriteRenderer>() != null) ?
                                (node as GameObject).transform.position.x + (node as GameObject).GetComponent<SpriteRenderer>().bounds.size.x * 0.5f :
                                (node as GameObject).transform.position.x + (node as GameObject).GetComponent<MeshRenderer>().bounds.size.x * 0.5f;
            if (currentRealRightX < Camera.main.transform.position.x - camera_utils.getCameraWidth())
            {
                outObjectsCounter += 1;
            }
        }

        // For each clone counted, appends a new clone one strip width right of the last one, at an
        // absolute x, and destroys index 0. This matches the counted clones because the leftmost
        // clones sit at the front.
        for (int i = 0; i < outObjectsCounter; i++)
        {
            stack.Add(copyOneObject(toClone,
                                    (stack[stack.Count - 1] as GameObject).transform.position.x + 2 * Mathf.Abs(startWorldMinX),
                                    true));
            Destroy(stack[0] as GameObject);
            stack.RemoveAt(0);
        }
    }

    /// <summary>
    /// arrowRightEdge is really the camera x where GOTO_SQUARES stops: the arrow's right edge plus
    /// half a camera width. The four shapes sit at -3/8, -1/8, +1/8 and +3/8 of the camera width
    /// from that point, the centres of the view's four quarters. With a width of 19.2 that is -7.2,
    /// -2.4, 2.4 and 7.2.
    /// </summary>
    private void prepareTouchSquareField()
    {
        var arrowRightEdge = arrowObject.transform.position.x
                    + arrowObject.GetComponent<SpriteRenderer>().bounds.size.x * 0.5f
                    + camera_utils.getCameraWidth() * 0.5f;

        float circlePositionX = arrowRightEdge - camera_utils.getCameraWidth() * 0.375f,
        trianglePositionX = arrowRightEdge - camera_utils.getCameraWidth() * 0.125f,
        squarePositionX = arrowRightEdge + camera_utils.getCameraWidth() * 0.125f,
        rectanglePositionX = arrowRightEdge + camera_utils.getCameraWidth() * 0.375f;

        // The y makes each shape's bottom rest on the top of the road bricks: road y plus half the
        // brick height plus half the shape height.
        var circlePosition = new Vector3(circlePositionX,
                               roadObject.transform.position.y + roadBrickOne.GetComponent<SpriteRenderer>().bounds.size.y * 0.5f +
                               gameCirclePrefab.GetComponent<SpriteRenderer>().bounds.size.y * 0.5f);

        var trianglePosition = new Vector3(trianglePositionX,
                               roadObject.transform.position.y + roadBrickOne.GetComponent<SpriteRenderer>().bounds.size.y * 0.5f +
                               gameTrianglePrefab.GetComponent<SpriteRenderer>().bounds.size.y * 0.5f);

        var squarePosition = new Vector3(squarePositionX,
                               roadObject.transform.position.y + roadBrickOne.GetComponent<SpriteRenderer>().bounds.size.y * 0.5f +
                               gameSquarePrefab.GetComponent<SpriteRenderer>().bounds.size.y * 0.5f);

        var rectanglePosition = new Vector3(rectanglePositionX,
                               roadObject.transform.position.y + roadBrickOne.GetComponent<SpriteRenderer>().bounds.size.y * 0.5f +
                               gameRectanglePrefab.GetComponent<SpriteRenderer>().bounds.size.y * 0.5f);

        gameCircleObject = Instantiate(gameCirclePrefab, circlePosition, Quaternion.identity) as GameObject;
        gameTriangleObject = Instantiate(gameTrianglePrefab, trianglePosition, Quaternion.identity) as GameObject;
        gameSquareObject = Instantiate(gameSquarePrefab, squarePosition, Quaternion.identity) as GameObject;
        gameRectangleObject = Instantiate(gameRectanglePrefab, rectanglePosition, Quaternion.identity) as GameObject;

        // Puts the highlight hint on the correct answer.
        squareHint.transform.position = squarePosition;
    }

    /// <summary>
    /// For example, 5 bricks of width 1.2 with startWorldMinX = -19.2 give -13.2. Counting from the
    /// start edge keeps the position independent of the brick's current x.
    /// </summary>
    private float calculateRedBrickXPosition(int howManyBricksWalked)
    {
        return howManyBricksWalked *
               roadBrickOne.GetComponent<SpriteRenderer>().bounds.size.x + startWorldMinX;
    }



    /// <summary>
    /// The blocks are checked in sequence. A state set by one block can be handled by a later block
    /// in the same frame unless a return intervenes.
    /// </summary>
    void Update()
    {
        currentBeforeArrowDuration += Time.deltaTime;
        currentTime += Time.deltaTime;

        if (state == States.WALK_CHEDDER)
        {
            // The right limit is worldMinX plus one strip width. On the frame cycleScene runs
            // nothing moves, and walking resumes on the next frame with the raised limit.
            float twoWorldWidth = worldMinX + Mathf.Abs(startWorldMinX) * 2;
            bool canBeMove = Camera.main.transform.position.x + camera_utils.getCameraWidth() * 0.5f < twoWorldWidth;

            if (canBeMove)
            {
                Camera.main.transform.Translate(new Vector3(Time.deltaTime * moveSpeedInMeters, 0, 0));
                // Each layer first moves its prototype and then its clone queue, by the same
                // amount.
                float currentParallaxSpeed = parallaxFactor;

                forest1Object.transform.Translate(new Vector3(Time.deltaTime * moveSpeedInMeters * (1 - currentParallaxSpeed), 0, 0));
                updateParallaxStack(forest1Queue, currentParallaxSpeed, forest1Object);

                currentParallaxSpeed *= parallaxFactor;
                forest2Object.transform.Translate(new Vector3(Time.deltaTime * moveSpeedInMeters * (1 - currentParallaxSpeed), 0, 0));
                updateParallaxStack(forest2Queue, currentParallaxSpeed, forest2Object);

                currentParallaxSpeed *= parallaxFactor;
                background.transform.Translate(new Vector3(Time.deltaTime * moveSpeedInMeters * (1 - currentParallaxSpeed), 0, 0));
                updateParallaxStack(backgroundQueue, currentParallaxSpeed, background);
                
                

                // The new brick position comes from the running count, not from the brick's
                // current x, so rounding errors don't build up.
                if (cheddarObject.transform.position.x > redBrickObject.transform.position.x)
                {
                    walkedBricks += bricksInStep;
                    redBrickObject.transform.Translate(new Vector3(calculateRedBrickXPosition(walkedBricks) -
                                                           redBrickObject.transform.position.x, 0, 0));
                }

                // The character and light move at camera speed, so they stay fixed on screen.
                cheddarObject.transform.Translate(new Vector3(Time.deltaTime * moveSpeedInMeters, 0, 0));
                lightObject.transform.Translate(new Vector3(Time.deltaTime * moveSpeedInMeters, 0, 0));
            }
            else
            {
                cycleScene();
            }

        }

        // Starts "story" on the first frame only. When it ends, the figure stops talking and the
        // turn-around component begins.
        if (state == States.WALK_NOBRICK && !walkingSoundStarted)
        {
            visualManager.play("story");
            walkingSoundStarted = true;
            return;
        }
        else if (walkingSoundStarted && !visualManager.isPlaying("story") && state == States.WALK_NOBRICK)
        {
            state = States.TURN_CHEDDER;
            currentTime = 0;
            cheddarMouth.SetActive(false);
            cheddarStayTurn.GetComponent<cheddar_turn_backwards>().enabled = true;
        }

        // The return keeps later blocks from running during the turn.
        if (state == States.TURN_CHEDDER)
        {
            if (currentTime > 1f)
            {
                // Translating by minus the current z brings the red brick to z 0.
                redBrickObject.transform.Translate(new Vector3(0,0,-redBrickObject.transform.position.z));
                visualManager.play("squares_story");
                cheddarStayTurn.SetActive(false);
                // The turning figure is swapped for the walking one, and its start triggers are
                // switched on.
                cheddarObject.SetActive(true);

                foreach (var component in cheddarObject.GetComponents<chedder_start_trigger>())
                {
                    component.enabled = true;
                }

                state = States.WALK_CHEDDER;
            }
            return;
        }
        else if (!visualManager.isPlaying("squares_story") && state == States.WALK_CHEDDER)
        {
            arrowObject.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground";
            arrowObject.GetComponent<SpriteRenderer>().sortingOrder = 10;
            var arrowPosition = new Vector3(Camera.main.transform.position.x
                                    + camera_utils.getCameraWidth() * 0.5f
                                    - arrowObject.GetComponent<SpriteRenderer>().bounds.size.x * 0.5f,
                                  redBrickObject.transform.position.y
                                    + redBrickObject.GetComponent<SpriteRenderer>().bounds.size.y * 0.5f
                                    + arrowObject.GetComponent<SpriteRenderer>().bounds.size.y * 0.5f,
                                  -arrowObject.transform.position.z);
            arrowObject.transform.Translate(arrowPosition);
            state = States.CONTINUE_BUTTON_TASK_DESCRIPTION;
            visualManager.play("click");

            // Stops the walking animation; camera motion had already stopped because state leaves
            // WALK_CHEDDER.
            cheddarObject.GetComponent<Animator>().SetTrigger("stop_p1theme1");
            return;
        }  
        if (state == States.CONTINUE_BUTTON_TASK_DESCRIPTION)
        {
            if (!visualManager.isPlaying("click"))
            {
                cheddarObject.GetComponent<Animator>().SetBool("talk", false);
                // Arrow hints appear only after the "click" instruction has finished.
                hint_system.SetHints(arrowButtonHints.ToArray());
                state = States.TOUCH_ARROW;
            }
        }

        // The state changes on the first matching frame, so holding the button doesn't trigger
        // this twice. The shapes are created before the pan starts, so they are already in place
        // when the view arrives.
        if (Input.GetMouseButton(0) && state == States.TOUCH_ARROW)
        {
            var touchPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            var colliders = Physics2D.OverlapPointAll(new Vector2(touchPosition.x, touchPosition.y));

            foreach (var collider in colliders)
            {
                if (collider.gameObject == arrowObject)
                {
                    arrowObject.transform.Translate(new Vector3(0, 0, 100));
                    hint_system.ClearHints();
                    state = States.GOTO_SQUARES;
                    prepareTouchSquareField();
                }
            }
        }

        if (state == States.GOTO_SQUARES)
        {
            Camera.main.transform.Translate(new Vector3(Time.deltaTime * changeScreenSpeedInMeters, 0, 0));
            lightObject.transform.Translate(new Vector3(Time.deltaTime * changeScreenSpeedInMeters, 0, 0));

            // Uses the same point that prepareTouchSquareField centred the shapes on, so the pan
            // stops with all four shapes in view.
            if (Camera.main.transform.position.x > (arrowObject.transform.position.x +
                                                   arrowObject.GetComponent<SpriteRenderer>().bounds.size.x * 0.5f +
                                                   camera_utils.getCameraWidth() * 0.5f))
            {
                state = States.SQUARES_TASK_DESCRIPTION;
                visualManager.play("touch_square");
                return;
            }
        }
        if (state == States.SQUARES_TASK_DESCRIPTION && !visualManager.isPlaying("touch_square"))
        {
            hint_system.SetHints(new AbstractHint[]{squareHighlightHint});
            state = States.PLAY_SQUARES;
        }

        // Taps are ignored while any clip is playing. Hitting the square moves on to Reward; any
        // other shape only plays "try_again".
        if (Input.GetMouseButtonDown(0) && state == States.PLAY_SQUARES && !visualManager.isPlaying())
        {
            var touchPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            var colliders = Physics2D.OverlapPointAll(new Vector2(touchPosition.x, touchPosition.y));

            foreach (var collider in colliders)
            {
                if (collider.gameObject == gameSquareObject)
                {
                    state = States.Reward;
                    hint_system.ClearHints();
                    visualManager.playSoundEffect("wood_select", 0.25f);
                    visualManager.play("great_job");
                    rewards_system.GetInstance().Reward(reward_enum.Game_03);
                }
                else if (collider.gameObject == gameTriangleObject || collider.gameObject == gameCircleObject ||
                         collider.gameObject == gameRectangleObject)
                {
                    visualManager.play("try_again");
                }
            }

        }

        // Waits for both the reward presentation and the voice to finish, then starts the tutorial
        // component.
        if (state == States.Reward && !rewards_system.GetInstance().IsPlayerRewardingNow() && !visualManager.isPlaying())
        {
            tutorial.enabled = true;
            state = States.ExtraStars;
        }

        // The tutorial switches itself off when it is done, or at once if it was already
        // completed.
        if (state == States.ExtraStars && !tutorial.enabled)
        {
            state = States.PrepareShow;
        }

        if (state == States.PrepareShow && !visualManager.isPlaying())
        {
            // Starts the disappearing of all four shapes while "square_made" plays.
            gameCircleObject.GetComponent<disappear_object>().enabled = true;
            gameRectangleObject.GetComponent<disappear_object>().enabled = true;
            gameSquareObject.GetComponent<disappear_object>().enabled = true;
            gameTriangleObject.GetComponent<disappear_object>().enabled = true;
            visualManager.play("square_made");
            state = States.SHOW_SQUARES;
        }

        // A destroyed GameObject compares equal to null in Unity, so this waits until the circle
        // is gone and no clip is playing. The first such frame creates the big square at the view
        // centre, resting on the road.
        if (gameCircleObject == null && state == States.SHOW_SQUARES && !visualManager.isPlaying())
        {
            if (bigSquareObject == null)
            {
                bigSquareObject = Instantiate(bigSquarePrefab) as GameObject;

                var bigSquarePosition = new Vector3(Camera.main.transform.position.x,
                                roadObject.transform.position.y + roadBrickOne.GetComponent<SpriteRenderer>().bounds.size.y * 0.5f +
                                GameObjectService.calculateRendererBoundsOfDirectChildren(bigSquareObject).size.y * 0.5f);

                bigSquareObject.transform.position = bigSquarePosition;
            }

            // Once every side and corner slide has been shown and its time has passed, it hides
            // every child with a digit component and moves on to PLAY_SPECIAL.
            if (squareSides.Length + squareCorners.Length <= currentSquareSide && currentTimeForSquareScene > timeBetweenChangingSides)
            {
                state = States.PLAY_SPECIAL;
                visualManager.play("special_corner");
                for (int i = 0; i < bigSquareObject.transform.childCount; i++)
                {
                    GameObject child = bigSquareObject.transform.GetChild(i).gameObject;
                    if (child.GetComponent<digit>() != null)
                    {
                        child.SetActive(false);
                    }
                }
                currentTimeForSquareScene = 0;
                return;
            }
            else
            {
                currentTimeForSquareScene += Time.deltaTime;
                // After timeBetweenChangingSides seconds, the current slide is replaced by the
                // next prefab: squareSides first, then squareCorners.
                if (currentTimeForSquareScene > timeBetweenChangingSides && squareSides.Length + squareCorners.Length > currentSquareSide)
                {
                    DestroyImmediate(bigSquareObject);
                    bigSquareObject = Instantiate(currentSquareSide < squareSides.Length
                                                    ? squareSides[currentSquareSide]
                                                    : squareCorners[currentSquareSide - squareSides.Length]) as GameObject;

                    var bigSquarePosition = new Vector3(Camera.main.transform.position.x,
                        roadObject.transform.position.y + roadBrickOne.GetComponent<SpriteRenderer>().bounds.size.y * 0.5f +
                        GameObjectService.calculateRendererBoundsOfDirectChildren(bigSquareObject).size.y * 0.5f);

                    bigSquareObject.transform.Translate(bigSquarePosition);
                    currentSquareSide += 1;
                    currentTimeForSquareScene = 0;

                    // When the count first reaches 5, it steps back to 4 and detours through
                    // PLAY_CORNERS. The fifth prefab is then created again and counted as "1", so
                    // slides play "1" to "4" and then restart at "1", "2" and so on.
                    if (currentSquareSide == 5 && !playedCorners)
                    {
                        state = States.PLAY_CORNERS;
                        currentSquareSide -= 1;
                        playedCorners = true;
                        return;
                    }
                    else if (currentSquareSide < 5)
                    {
                        visualManager.play(currentSquareSide.ToString());
                    }
                    else
                    {
                        visualManager.play((currentSquareSide - 4).ToString());
                    }
                    // Digit children are shown only for counted slides. The corner detour returns
                    // before this.
                    for (int i = 0; i < bigSquareObject.transform.childCount; i++)
                    {
                        GameObject child = bigSquareObject.transform.GetChild(i).gameObject;
                        if (child.GetComponent<digit>() != null)
                        {
                            child.SetActive(true);
                        }
                    }
                }
            }
        }

        // Plays the corner explanation and goes back to SHOW_SQUARES, which waits for this clip to
        // finish before the next slide.
        if (state == States.PLAY_CORNERS)
        {
            visualManager.play("what_is_corner");
            state = States.SHOW_SQUARES;
            return;
        }

        if (state == States.PLAY_SPECIAL)
        {
            currentTimeForSquareScene += Time.deltaTime;
            if (!visualManager.isPlaying("special_corner"))
            {
                // Loads the scene registered in Start through SetupNextSceneLoad.
                scene_event_dispatcher.RequestSceneChange();
            }
        }
    }
}
