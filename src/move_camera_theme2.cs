/*
 * Runs one scene as a state machine driven from Update. A character walks in and a volcano bursts.
 * In the arcade phase the player drags the character left and right to catch squares dropping from
 * clouds. The counting phase asks for the eight caught figures to be tapped in order, and the
 * touch phase asks for 3, then 7, then 5 squares before the rewards and the scene change. Start
 * fits the camera and road to the background and resets state. The early state checks in Update
 * are plain ifs, not else-ifs, so a state entered in one block can run its own block in the same
 * frame, and most transitions wait for visual_manager to stop playing a voice line.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

public class move_camera_theme2 : MonoBehaviour
{
    /// <summary>
    /// In the arcade phase, a press over any collider other than this one makes the character stop,
    /// so only this area steers it.
    /// </summary>
    [SerializeField]
    Collider2D colliderToMoveMouse;

    [SerializeField]
    AbstractHint arcadeHint;

    [SerializeField]
    AbstractHint countingFirstHint;

    [SerializeField]
    AbstractHint playTouchHint;

    /// <summary>
    /// Tags that the touch phase uses to tell black and white squares apart from the other caught
    /// figures.
    /// </summary>
    [SerializeField]
    string blackSquareTagName;

    [SerializeField]
    string whiteSquareTagName;
    public GameObject backgroundObject;
    public GameObject roadObject;
    public GameObject roadBrickOne;
    public GameObject roadBrickTwo;
    public GameObject cheddarWalkingObject;
    public GameObject cheddarCatchingObject;
    public GameObject chedderHandCatching;
    public GameObject arcadeCloudObject;
    public GameObject volcanoObject;
    public GameObject volcanoMagma1Object;
    public GameObject volcanoMagma2Object;
    public GameObject volcanoMagma3Object;
    GameObject cheddarObject;
    public GameObject[] shotPrimitives;
    public GameObject[] brokenPrimitives;
    public GameObject abrisObject;
    public GameObject abrisForSquare;
    GameObject abris;
    /// <summary>
    /// Indices into shotPrimitives, and the parallel brokenPrimitives, of the black and white
    /// square prefabs.
    /// </summary>
    public int blackSquareNumber;
    public int whiteSquareNumber;
    public float moveSpeedInMeters;
    public float runSpeedInMeters;
    public float shotSpeedInMeters;
    public float fallSpeedInMeters;
    public float abrisFadeDuration;
    float currentStateTime;
    /// <summary>
    /// Holds only the volcano burst; these objects are destroyed once every one of them has left
    /// the view.
    /// </summary>
    List<ArcadeSpriteData> primitivesFirstShot;
    List<ArcadeSpriteData> primitivesFalling;
    /// <summary>
    /// Figures in the order they were caught; the index in this list is the order in which they
    /// must be tapped while counting.
    /// </summary>
    List<ArcadeSpriteData> caughtFigures;
    //for arcade
    Vector3 arcadeRunCheddarPosition;
    Vector3 arcadeRunCheddarStartPosition;
    /// <summary>
    /// True while the character's x scale is negated, that is, while it faces left.
    /// </summary>
    bool arcadeCheddarRotated;
    //for counting
    public GameObject arrowCountingFirst;
    /// <summary>
    /// True on the one frame that places the counting outline on the next figure; it is cleared
    /// right after that frame.
    /// </summary>
    bool playCountFirstPass = true;
    bool firstNotCounted = true;
    /// <summary>
    /// Drives black/white alternation: the next square spawned is white only while this is true,
    /// and catches and breakages also rewrite it.
    /// </summary>
    bool lastPrimitiveWasBlackSquare;
    /// <summary>
    /// In PLAY_COUNT, the index of the caught figure to tap next; in PLAY_TOUCH, the round number 0
    /// to 2, with 3 meaning every round is done.
    /// </summary>
    int playCountCounter;
    /// <summary>
    /// Distinct squares touched in the current touch round.
    /// </summary>
    int playTouchCounter;
    Vector3 prevHitPos = Vector3.zero;
    List<GameObject> touchAbrises;
    List<GameObject> touchedSquares;
    //global
    States state;
    GameObject currentCloud;
    int caughtFiguresCount;
    /// <summary>
    /// Seconds between cloud spawns in the arcade phase, set once in Start.
    /// </summary>
    float timeBetweenClouds;
    /// <summary>
    /// Set by higlightNextSquare; the next cloud then carries a square with a blinking outline, and
    /// the flag is cleared.
    /// </summary>
    bool abrisSquare;
    /// <summary>
    /// While set, hint outlines are shown and touch-phase clicks are ignored.
    /// </summary>
    bool do_highlight_correct;

    float hint_timer;
    /// <summary>
    /// Counts spawned clouds so that every third one is pushed toward a square.
    /// </summary>
    int squaresCounter;

    bool highlight_correct_first_pass = true;
    List<GameObject> hintedAbrises = new List<GameObject>();
    /// <summary>
    /// Squares needed in the current touch round. It starts at 3 to match round 0, because
    /// highlightCorrectAmount reads it before the round code updates it each frame.
    /// </summary>
    int currentCorrectAmount = 3;

    void __I_AM_IOS_LINQ_HACK_FUNC()
		{
			List<int> numbers = new List<int> ();
		}
    void Start()
    {
        // Time a cloud needs to cross one and a half view widths; for example, a view 10 wide and
        // a cloud speed of 5 give 3 seconds.
        timeBetweenClouds = (1.5f * camera_utils.getCameraWidth()) / arcadeCloudObject.GetComponent<move_cloud_theme2>().cloudSpeedInMeters;
        scene_event_dispatcher.SetupNextSceneLoad("gf_theme3");
        // Reseeds Unity's random generator from a fresh Guid hash, so cloud contents and positions
        // differ between runs.
        Random.seed = Random.Range(0, System.Guid.NewGuid().GetHashCode());

        float horizontalBound = parallaxer.getObjectBounds(backgroundObject).size.x;
        Camera.main.orthographicSize = camera_utils.getCameraOrthographicSizeByWidth(horizontalBound);
        // Sets the camera y so the bottom edge of the view meets the bottom edge of the
        // background.
        Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, backgroundObject.transform.position.y - backgroundObject.renderer.bounds.size.y * 0.5f + Camera.main.orthographicSize, Camera.main.transform.position.z);
        //transforming
        foreach (var background_parallaxer in GetComponents<parallaxer>())
        {
            // The parallaxers clone background pieces through copyObject, which also turns on
            // their chair children.
            background_parallaxer.setCopyMethod(copyObject);
        }
        // Shifts the camera left by half the background width less half the view width, so a
        // camera centred on the background ends up with its left edge on the background's left
        // edge.
        Camera.main.transform.Translate(new Vector3(-horizontalBound * 0.5f + camera_utils.getCameraWidth() * 0.5f, 0, 0));
        road_creator.createRoad(-horizontalBound * 0.5f, roadObject, roadBrickOne, roadBrickTwo);
        // Puts the road's centre half a brick above the bottom of the view, so the bricks sit on
        // that edge.
        roadObject.transform.position = new Vector3(roadObject.transform.position.x, Camera.main.transform.position.y - Camera.main.orthographicSize + roadBrickOne.GetComponent<SpriteRenderer>().bounds.size.y * 0.5f, roadObject.transform.position.z);

        state = States.WALK_CHEDDAR;
        currentStateTime = 0;
        // Zero here means no run target yet.
        arcadeRunCheddarPosition = arcadeRunCheddarStartPosition = Vector3.zero;
        arcadeCheddarRotated = false;
        currentCloud = null;
        primitivesFalling = new List<ArcadeSpriteData>();
        lastPrimitiveWasBlackSquare = false;
        caughtFiguresCount = 0;
        caughtFigures = new List<ArcadeSpriteData>();
        // The walking character is the one moved until the volcano phase ends, when the catching
        // one replaces it.
        cheddarObject = cheddarWalkingObject;

        playCountCounter = 0;
        touchAbrises = new List<GameObject>();
        touchedSquares = new List<GameObject>();
        volcanoMagma1Object.SetActive(true);
        volcanoMagma2Object.SetActive(false);
        volcanoMagma3Object.SetActive(false);
    }

    /// <summary>
    /// Asks for the next cloud to carry a highlighted square; the next spawn in
    /// createAndProcessCloudWithPrimitive picks this up.
    /// </summary>
    public void higlightNextSquare()
    {
        abrisSquare = true;
    }

    /// <summary>
    /// Clones a background piece at the given x, keeping its y, z and rotation, and activates every
    /// direct child tagged island_chair.
    /// </summary>
    GameObject copyObject(GameObject toClone, float absoluteX)
    {
        GameObject newObject = Instantiate(toClone, new Vector3(absoluteX, toClone.transform.position.y, toClone.transform.position.z), toClone.transform.rotation) as GameObject;
        for (int childI = 0; childI < newObject.transform.childCount; ++childI)
            if (newObject.transform.GetChild(childI).gameObject.tag == "island_chair")
                newObject.transform.GetChild(childI).gameObject.SetActive(true);
        return newObject;
    }

    void Update()
    {
        if (state == States.WALK_CHEDDAR)
        {
            // currentStateTime is zero only on the first frame of this state, so the parallax stop
            // and the greeting run once.
            if (currentStateTime == 0)
            {
                foreach (var parallaxer in GetComponents<parallaxer>())
                    parallaxer.moveSpeedInMeters = 0.0f;
                GetComponent<visual_manager>().play("well_done", 0, float.MaxValue);
            }
            currentStateTime += Time.deltaTime;
            // The character walks right until it reaches the camera's centre x, then its stop
            // trigger is set on every later frame.
            if (cheddarObject.transform.position.x < Camera.main.transform.position.x)
            {
                cheddarObject.transform.Translate(new Vector3(Time.deltaTime * moveSpeedInMeters, 0, 0));
            }
            else
                cheddarObject.GetComponent<Animator>().SetTrigger("stop_p1theme2");
            // Leaves only after the greeting has finished and at least half a second has passed;
            // VOLCANO_START then runs in this same frame.
            if (!GetComponent<visual_manager>().isPlaying() && currentStateTime > 0.5f)
            {
                state = States.VOLCANO_START;
                GetComponent<visual_manager>().playSoundEffect("island_volcano_explode", 0.25f);
                currentStateTime = 0;
            }
        }
        // Lasts a single frame: it starts the burst, and VOLCANO_SHOT runs right after it in the
        // same Update.
        if (state == States.VOLCANO_START)
        {
            state = States.VOLCANO_SHOT;
            GetComponent<visual_manager>().play("volcano_shoots", 0, float.MaxValue);
            volcanoMagma1Object.SetActive(false);
            volcanoMagma2Object.SetActive(true);

            primitivesFirstShot = new List<ArcadeSpriteData>();
            int i = 0;
            bool invert = false;
            foreach (var primitive in shotPrimitives)
            {
                // At most six figures are launched, however many shot prefabs exist.
                if (i >= 6)
                    break;
                // x is 3 plus a random offset of 0.05 to 1.5 figure widths, mirrored for every
                // other figure; y stacks the figure above the volcano top with a random extra gap
                // of half to one and a half of its height.
                Vector3 objectPosition = new Vector3(3 + Random.Range(primitive.renderer.bounds.size.x * 0.05f, primitive.renderer.bounds.size.x * 1.5f) * (invert ? -1 : 1), volcanoObject.transform.position.y + volcanoObject.renderer.bounds.size.y * 0.5f + shotPrimitives[0].renderer.bounds.size.y * 0.5f + primitive.renderer.bounds.size.y * 0.5f + Random.Range(primitive.renderer.bounds.size.y * 0.5f, primitive.renderer.bounds.size.y * 1.5f), 0);
                // Sprite number -1 marks these as burst-only figures; xOffset alternates +1 and -1
                // so the figures fan out to both sides.
                primitivesFirstShot.Add(new ArcadeSpriteData(Instantiate(primitive, objectPosition, Quaternion.identity) as GameObject, -1, invert ? -1 : 1));
                primitivesFirstShot[primitivesFirstShot.Count - 1].primitive.transform.Rotate(Vector3.forward, Random.value * 180);
                ++i;
                invert = !invert;
            }
            currentStateTime = 0;
        }
        if (state == States.VOLCANO_SHOT)
        {
            currentStateTime += Time.deltaTime;
            bool hasFinishFallingOut = true;
            foreach (var figure in primitivesFirstShot)
            {
                GameObject primitive = figure.primitive;
                float xOffset = figure.xOffset;
                primitive.transform.Translate(new Vector3(xOffset * Time.deltaTime * shotSpeedInMeters, Time.deltaTime * shotSpeedInMeters, 0));
                primitive.transform.Rotate(Vector3.forward, Time.deltaTime * 360);
                // Stays true only if no launched figure still overlaps the camera bounds.
                hasFinishFallingOut = hasFinishFallingOut && !(camera_utils.getCameraBounds().Intersects(primitive.renderer.bounds));
            }
            // After half a second the third magma sprite replaces the second; this is set again on
            // every later frame of the state.
            if (currentStateTime > 0.5f)
            {
                volcanoMagma2Object.SetActive(false);
                volcanoMagma3Object.SetActive(true);
            }
            // The arcade phase starts only when every figure has left the view and the burst voice
            // has ended.
            if (hasFinishFallingOut && GetComponent<visual_manager>().isPlaying() == false)
            {
                state = States.PLAY_ARCADE;
                GetComponent<visual_manager>().play("catch_squares", 0, float.MaxValue);
                currentStateTime = 0;
                foreach (var fallingFigure in primitivesFirstShot)
                {
                    Destroy(fallingFigure.primitive);
                }
                cheddarWalkingObject.SetActive(false);
                cheddarCatchingObject.SetActive(true);

                // Moves the catching character to the walking one's x so the swap is seamless.
                cheddarCatchingObject.transform.Translate(new Vector3(cheddarWalkingObject.transform.position.x - cheddarCatchingObject.transform.position.x, 0, 0));
                cheddarCatchingObject.GetComponent<Animator>().SetTrigger("stop_island_hand");
                cheddarObject = cheddarCatchingObject;
                hint_system.SetHints(arcadeHint);
            }
        }
        if (state == States.PLAY_ARCADE)
        {
            // Spawning runs first; on the state's first frame currentStateTime is zero, so a cloud
            // appears at once.
            createAndProcessCloudWithPrimitive();
            currentStateTime += Time.deltaTime;
            Vector3 currentMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            if (Input.GetMouseButton(0))
                cheddarObject.GetComponent<Animator>().SetTrigger("walk_island_hand");
            else
                cheddarObject.GetComponent<Animator>().SetTrigger("stop_island_hand");

            prevHitPos = currentMousePos;

            // A press over some other collider stops the character for this frame.
            Collider2D ret = Physics2D.OverlapPoint(currentMousePos);
            //HACK FOR NON INFINITY
            if (ret != null && ret.collider2D != colliderToMoveMouse)
            {
                cheddarObject.GetComponent<Animator>().SetTrigger("stop_island_hand");       
                return;
            }
            if (Input.GetMouseButton(0))
            {
                arcadeRunCheddarPosition = new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, cheddarObject.transform.position.y, cheddarObject.transform.position.z);
                currentMousePos.z = cheddarObject.transform.position.z;
                // If the pointer is above or below the character, its y is clamped to the
                // character's y, so the on-character test below depends only on x.
                bool check = currentMousePos.y > cheddarObject.renderer.bounds.max.y;
                check |= currentMousePos.y < cheddarObject.renderer.bounds.min.y;
                if (check)
                    currentMousePos.y = cheddarObject.transform.position.y;
                bool isOnCheddar = Physics2D.OverlapPointAll(currentMousePos).Any(x => x == cheddarObject.collider2D);
                if (!isOnCheddar)
                {
                    arcadeRunCheddarStartPosition = cheddarObject.transform.position;
                    // A flip happens when the target lies behind the current facing. For example,
                    // facing right at x 2 with the target at -1: the scale is flipped and the
                    // rotated flag becomes true.
                    bool checkRotation = arcadeRunCheddarPosition.x < arcadeRunCheddarStartPosition.x && !arcadeCheddarRotated;
                    checkRotation = checkRotation || (arcadeRunCheddarPosition.x > arcadeRunCheddarStartPosition.x && arcadeCheddarRotated);
                    if (checkRotation)
                    {
                        Vector3 arcadeCheddarScale = cheddarObject.transform.localScale;
                        arcadeCheddarScale.x *= -1;
                        cheddarObject.transform.localScale = arcadeCheddarScale;
                        arcadeCheddarRotated = !arcadeCheddarRotated;
                    }
                }
                else
                {
                    cheddarObject.GetComponent<Animator>().SetTrigger("stop_island_hand");
                    // Pressing on the character itself stops it without setting a new run start.
                    return;
                }
            }
            if (arcadeRunCheddarPosition != Vector3.zero)
            {
                if (Input.GetMouseButton(0))
                {
                    // y and z of target and start match, so the magnitude is the x distance and
                    // the step is runSpeedInMeters times deltaTime toward the target. From 2
                    // toward -1 that is -3 divided by 3, giving -1 times speed times deltaTime.
                    cheddarObject.transform.Translate(new Vector3((arcadeRunCheddarPosition.x - arcadeRunCheddarStartPosition.x) * Time.deltaTime * runSpeedInMeters / (arcadeRunCheddarPosition - arcadeRunCheddarStartPosition).magnitude, 0, 0));
                    // Once the character has passed the target in the direction it faces, it stops
                    // and the target is cleared.
                    bool goToStop = cheddarObject.transform.position.x > arcadeRunCheddarPosition.x && !arcadeCheddarRotated;
                    goToStop = goToStop || (cheddarObject.transform.position.x < arcadeRunCheddarPosition.x && arcadeCheddarRotated);
                    if (goToStop)
                    {
                        cheddarObject.GetComponent<Animator>().SetTrigger("stop_island_hand");
                        arcadeRunCheddarPosition = Vector3.zero;
                        arcadeRunCheddarStartPosition = cheddarObject.transform.position;
                    }
                }
            }
        }
        if (state == States.PLAY_COUNT)
        {
            // Counting input is only read while no voice line is playing.
            if (!GetComponent<visual_manager>().isPlaying())
            {
                if (firstNotCounted)
                {
                    arrowCountingFirst.SetActive(true);
                    firstNotCounted = false;
                }
                // On this one frame the outline is created on the first figure or slid along x to
                // the current one, and the frame ends.
                if (playCountFirstPass)
                {
                    hint_system.SetHints(countingFirstHint);
                    if (playCountCounter == 0)
                        abris = Instantiate(abrisObject, caughtFigures[0].primitive.transform.position, Quaternion.identity) as GameObject;
                    else
                        abris.transform.Translate(new Vector3(caughtFigures[playCountCounter].primitive.transform.position.x - abris.transform.position.x, 0, 0));
                    playCountFirstPass = false;
                    return;
                }
                if (Input.GetMouseButtonDown(0))
                {
                    Vector3 currentTouchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    foreach (var collider2d in Physics2D.OverlapPointAll(new Vector2(currentTouchPos.x, currentTouchPos.y)))
                    {
                        if (collider2d.gameObject == caughtFigures[playCountCounter].primitive)
                        {
                            arrowCountingFirst.SetActive(false);
                            // Taps on figures 0 to 6 play count_1 to count_7 and advance; a tap on
                            // figure 7 ends counting.
                            if (playCountCounter < 7)
                            {
                                GetComponent<visual_manager>().play("count_" + (playCountCounter + 1), 0, float.MaxValue);
                                playCountFirstPass = true;
                                ++playCountCounter;
                                return;
                            }
                            else
                            {
                                if (playCountCounter == 7)
                                {
                                    if (!GetComponent<visual_manager>().isPlaying())
                                    {
                                        // This enters the touch phase with both counters reset, so
                                        // round 0 starts with no squares touched.
                                        state = States.PLAY_TOUCH;
                                        GetComponent<visual_manager>().play("lets_play", 0, float.MaxValue);
                                        rewards_system.GetInstance().Reward(reward_enum.Game_06);
                                        playCountCounter = 0;
                                        playTouchCounter = 0;

                                        hint_system.ClearHints();
                                        hint_system.SetHints(playTouchHint);
                                        Destroy(abris);
                                        return;
                                    }
                                }
                            }

                        }
                        else
                        {
                            // A tap on a caught figure other than the expected one plays the hint
                            // voice, and the counter does not move.
                            if (caughtFigures.Find(x => x.primitive == collider2d.gameObject) != null)
                            {
                                GetComponent<visual_manager>().play("incorrect_highlight_squares", 0, float.MaxValue);
                            }
                        }
                    }

                }
            }
        }
        if (state == States.PLAY_TOUCH)
        {
            if (!GetComponent<visual_manager>().isPlaying())
            {
                // Clicks are ignored while a hint highlight is on screen.
                if (Input.GetMouseButtonDown(0) && !do_highlight_correct)
                {
                    Vector3 currentMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    foreach (var collider2d in Physics2D.OverlapPointAll(new Vector2(currentMousePos.x, currentMousePos.y)))
                    {
                        if (collider2d.tag == blackSquareTagName || collider2d.tag == whiteSquareTagName)
                        {
                            // Each square counts once per round, and the break means one click
                            // registers at most one square.
                            if (touchedSquares.Find(item => item == collider2d.gameObject) == null)
                            {
                                ++playTouchCounter;
                                touchAbrises.Add(Instantiate(abrisObject, collider2d.gameObject.transform.position, Quaternion.identity) as GameObject);
                                touchedSquares.Add(collider2d.gameObject);
                                break;
                            }
                        }
                    }
                }
                bool go = false;
                // The hint routine runs before this frame's round settings are applied.
                highlightCorrectAmount();
                // Rounds 0, 1 and 2 need 3, 7 and 5 squares. The voice played on finishing a round
                // prompts the count for the next round.
                if (playCountCounter == 0)
                {
                    currentCorrectAmount = 3;
                    if (playTouchCounter == currentCorrectAmount)
                    {
                        go = true;
                        GetComponent<visual_manager>().play("press_7", 0, float.MaxValue);
                    }
                }

                if (playCountCounter == 1)
                {
                    currentCorrectAmount = 7;
                    if (playTouchCounter == currentCorrectAmount)
                    {
                        go = true;
                        GetComponent<visual_manager>().play("press_5", 0, float.MaxValue);
                    }
                }
                if (playCountCounter == 2)
                {
                    currentCorrectAmount = 5;
                    if (playTouchCounter == currentCorrectAmount)
                    {
                        go = true;
                    }
                }
                // When a round is complete, the round advances and the outlines start fading while
                // CLEAR_TOUCHED waits.
                if (go)
                {
                    ++playCountCounter;
                    playTouchCounter = 0;
                    state = States.CLEAR_TOUCHED;
                    currentStateTime = 0;
                    foreach (var clone in touchAbrises)
                    {
                        // Each outline fades its _Color over abrisFadeDuration and then destroys
                        // itself.
                        disappear_object newAbrisDisappear = clone.AddComponent<disappear_object>();
                        newAbrisDisappear.enabled = true;
                        newAbrisDisappear.duration = abrisFadeDuration;
                        newAbrisDisappear.shaderColorToFade = "_Color";
                        newAbrisDisappear.doDestroy = true;
                    }
                    return;
                }
                else
                {
                    // With the round number at 3, none of the round checks match, so the scene
                    // moves on to the reward, which runs in this same frame.
                    if (playCountCounter == 3)
                    {
                        hint_system.ClearHints();
                        state = States.REWARD;

                    }
                }
            }
        }
        if (state == States.CLEAR_TOUCHED)
        {
            currentStateTime += Time.deltaTime;
            // Once the fade time has passed, the lists are emptied; the outline objects destroy
            // themselves through disappear_object.
            if (currentStateTime > abrisFadeDuration)
            {
                state = States.PLAY_TOUCH;
                touchAbrises.Clear();
                touchedSquares.Clear();
            }
        }
        // REWARD, GREAT and GOTO_NEXT_SCENE form an else-if chain, so each of them takes at least
        // one frame.
        if (state == States.REWARD)
        {
            rewards_system.GetInstance().Reward(reward_enum.Game_07);
            state = States.GREAT;
            GetComponent<visual_manager>().play("thats_great", 0, float.MaxValue);
        }
        else if (state == States.GREAT)
        {
            if (!GetComponent<visual_manager>().isPlaying("thats_great"))
            {
                state = States.GOTO_NEXT_SCENE;
            }
        }
        else if (state == States.GOTO_NEXT_SCENE)
        {
            // The scene change is requested on every frame while no reward is being shown.
            if (rewards_system.GetInstance().IsPlayerRewardingNow() == false)
            {
                scene_event_dispatcher.RequestSceneChange();
            }
        }
    }
    /// <summary>
    /// Turns on the touch-phase hint; highlightCorrectAmount draws it on the next PLAY_TOUCH frame.
    /// </summary>
    void hintHighlightCurrentAmount()
    {
        do_highlight_correct = true;
    }
    /// <summary>
    /// Shows outlines on as many caught figures as are still missing in this round, keeps them for
    /// two seconds, then removes them and resets so the hint can be asked for again.
    /// </summary>
    void highlightCorrectAmount()
    {
        if (!do_highlight_correct)
        {
            hint_timer = 0;
            return;
        }
        hint_timer += Time.deltaTime;

        if (highlight_correct_first_pass)
        {
            highlight_correct_first_pass = false;

            int items_made = 0;
            // The loop keeps drawing random caught figures until the number of new outlines equals
            // the squares still missing. For example, needing 7 with 2 touched gives 5 outlines.
            while(true)
            {
                GameObject newAbris = Instantiate(abrisObject, caughtFigures[Random.Range(0, caughtFigures.Count)].primitive.transform.position, Quaternion.identity) as GameObject;

                // A candidate closer than 0.1 to an existing hint outline or a touch outline is
                // dropped, so no figure is marked twice.
                if(hintedAbrises.Any(abris=>Vector3.Distance(abris.transform.position, newAbris.transform.position) < 0.1f))
                {
                    Destroy(newAbris);
                    continue;
                }
                    
                if(touchAbrises.Any(abris=>Vector3.Distance(abris.transform.position, newAbris.transform.position) < 0.1f))
                {
                    Destroy(newAbris);
                    continue;
                }
                

                hintedAbrises.Add(newAbris);
                items_made++;

                if(items_made == (currentCorrectAmount - touchedSquares.Count))
                    break;
            }
        }

        // After two seconds every hint outline is destroyed and the flags are reset, which lets
        // clicks through again.
        if (hint_timer > 2.0f)
        {
            foreach (var clone in hintedAbrises)
            {
                Destroy(clone);
            }
            hintedAbrises.Clear();

            hint_timer = 0.0f;
            highlight_correct_first_pass = true;
            do_highlight_correct = false;
        }
    }
    /// <summary>
    /// Spawns a cloud with one figure on a timer, then moves each falling figure and resolves
    /// catches by the hand and breakages on the road.
    /// </summary>
    void createAndProcessCloudWithPrimitive()
    {
        // currentStateTime doubles as the cloud timer and is reset on each spawn.
        if (currentStateTime > timeBetweenClouds || currentStateTime == 0)
        {
            currentStateTime = 0;
            // The cloud starts just beyond the left edge of the view.
            var pos = new Vector3((Camera.main.transform.position.x - camera_utils.getCameraWidth() * 0.5f) - arcadeCloudObject.renderer.bounds.size.x * 0.5f, arcadeCloudObject.transform.position.y, 0);
            currentCloud = Instantiate(arcadeCloudObject, pos, Quaternion.identity) as GameObject;
            currentCloud.SetActive(true);
            currentCloud.GetComponent<move_cloud_theme2>().enabled = true;
            int numberPrimitive = Random.Range(0, shotPrimitives.Length);
            // Every third cloud asks for the white square; the alternation below may turn that
            // into black.
            if (++squaresCounter % 3 == 0)
            {
                numberPrimitive = whiteSquareNumber;
                squaresCounter = 0;
            }
            if (abrisSquare)
            {
                if (lastPrimitiveWasBlackSquare)
                {
                    numberPrimitive = whiteSquareNumber;
                }
                else
                {
                    numberPrimitive = blackSquareNumber;
                }

            }
            // Squares alternate: a white pick while the last square was not black becomes black,
            // and a black pick after a black becomes white. For example, with the flag false,
            // white turns into black and the flag becomes true.
            if (numberPrimitive == whiteSquareNumber)
            {
                if (!lastPrimitiveWasBlackSquare)
                    numberPrimitive = blackSquareNumber;
                lastPrimitiveWasBlackSquare = numberPrimitive == blackSquareNumber;
            }
            else if (numberPrimitive == blackSquareNumber)
            {
                if (lastPrimitiveWasBlackSquare)
                    numberPrimitive = whiteSquareNumber;
                lastPrimitiveWasBlackSquare = numberPrimitive == blackSquareNumber;
            }
            var primitive = Instantiate(shotPrimitives[numberPrimitive]) as GameObject;
            primitive.transform.Translate(currentCloud.transform.position + new Vector3(0, primitive.renderer.bounds.size.y * 0.5f, 0));
            // Parenting keeps the figure riding on the cloud until it is detached.
            primitive.transform.parent = currentCloud.transform;
            if (numberPrimitive == blackSquareNumber || numberPrimitive == whiteSquareNumber)
            {
                if (abrisSquare)
                {
                    abrisSquare = false;
                    GameObject abris = Instantiate(abrisForSquare) as GameObject;
                    abris.transform.parent = primitive.transform;
                    abris.transform.localPosition = Vector3.zero;
                    // The outline blinks with a 0.4 second fade for as long as it exists.
                    alpha_blink blink = abris.AddComponent<alpha_blink>();
                    blink.disappearOnDisable = false;
                    blink.times = 0;
                    blink.fadeTime = 0.4f;
                    blink.enabled = true;
                }
            }
            // The cloud's drop time is 30 to 90 percent of the spawn interval, divided by 1.5;
            // with 6 seconds between clouds that is 1.2 to 3.6 seconds.
            currentCloud.GetComponent<move_cloud_theme2>().timeToFallPrimitive = Random.Range(timeBetweenClouds * 0.3f, timeBetweenClouds * 0.9f) / 1.5f;

            primitivesFalling.Add(new ArcadeSpriteData(primitive, numberPrimitive));
        }

        // Removals are collected and applied after the loop, because primitivesFalling cannot
        // change while it is being enumerated; the bool marks objects that should also be
        // destroyed.
        List<KeyValuePair<ArcadeSpriteData, bool>> removeFromPrimitivesFalling = new List<KeyValuePair<ArcadeSpriteData, bool>>();
        foreach (var figure in primitivesFalling)
        {
            GameObject primitive = figure.primitive;
            // A figure falls on its own only once it has no parent.
            if (primitive.transform.parent == null)
            {
                primitive.transform.Translate(new Vector3(0, -Time.deltaTime * fallSpeedInMeters, 0));
            }
            bool isToDestroy = true;
            if (primitive.renderer.bounds.Intersects(chedderHandCatching.renderer.bounds))
            {
                // Only figures with move_caught_square_theme2 can be caught; others trigger the
                // wrong-figure voice and keep falling.
                if (primitive.GetComponent<move_caught_square_theme2>() != null)
                {
                    isToDestroy = false;
                    // The caught figures form a row of 8 slots spaced 1.25 widths apart and
                    // centred in the view. With a view 10 wide and figures 0.8 wide, the row is 8
                    // wide and starts 4 left of the camera, so slot 3 sits 1.6 left of the camera.
                    float startXEachFigure = Camera.main.transform.position.x - camera_utils.getCameraWidth() * 0.5f + (camera_utils.getCameraWidth() - (8 * primitive.renderer.bounds.size.x * 1.25f)) * 0.5f;
                    Vector3 groundPos = new Vector3(startXEachFigure + primitive.renderer.bounds.size.x * caughtFiguresCount * 1.25f, roadObject.transform.position.y + roadBrickOne.renderer.bounds.size.y * 0.5f + primitive.renderer.bounds.size.y * 0.5f, 0);
                    primitive.GetComponent<move_caught_square_theme2>().setPoints(primitive.transform.position, groundPos);
                    primitive.GetComponent<move_caught_square_theme2>().moveSpeedInMeters = moveSpeedInMeters;
                    primitive.GetComponent<move_caught_square_theme2>().enabled = true;
                    ++caughtFiguresCount;
                    caughtFigures.Add(figure);
                    removeFromPrimitivesFalling.Add(new KeyValuePair<ArcadeSpriteData, bool>(figure, false));
                    // A caught black square lets a white one come next, and a caught white square
                    // lets a black one come next.
                    if (primitive.tag == "arcade_black_square")
                        lastPrimitiveWasBlackSquare = true;
                    else
                        if (primitive.tag == "arcade_white_square")
                            lastPrimitiveWasBlackSquare = false;
                    string[] words = { "wow_good_job", "fantastic_simple", "great_work" };
                    GetComponent<visual_manager>().play(words[Random.Range(0, words.Length)], 0, float.MaxValue);
                }
                else
                {
                    if (!GetComponent<visual_manager>().isPlaying("incorrect_figure"))
                    {
                        GetComponent<visual_manager>().playSoundEffect("island_wrong_figure", 0.25f);
                        GetComponent<visual_manager>().play("incorrect_figure", 0, float.MaxValue);
                    }

                }
                // The eighth catch ends the arcade phase. Clouds still on screen get a 10-second
                // drop time so they hold their figures.
                if (caughtFiguresCount == 8)
                {
                    state = States.PLAY_COUNT;
                    hint_system.ClearHints();
                    GetComponent<visual_manager>().play("did_it", 0, float.MaxValue);
                    rewards_system.GetInstance().Reward(reward_enum.Game_05);
                    currentStateTime = 0;
                    cheddarObject.SetActive(false);
                    foreach (var cloud in FindObjectsOfType<move_cloud_theme2>())
                    {
                        cloud.timeToFallPrimitive = 10;
                    }
                }

            }
            // A figure that is not caught and whose bottom passes the road top breaks: its broken
            // sprite is placed on the road and the figure is destroyed.
            if (primitive.transform.position.y - primitive.renderer.bounds.size.y * 0.5f < roadObject.transform.position.y + roadBrickOne.renderer.bounds.size.y * 0.5f && isToDestroy)
            {
                var pos = primitive.transform.position;
                pos.y = roadObject.transform.position.y + roadBrickOne.renderer.bounds.size.y * 0.5f + brokenPrimitives[figure.spriteNumber].renderer.bounds.size.y * 0.5f;
                Instantiate(brokenPrimitives[figure.spriteNumber], pos, Quaternion.identity);
                GetComponent<visual_manager>().playSoundEffect("island_broke_figure", 0.25f);
                // A broken black square makes the next square black again, and a broken white
                // square makes the next one white again, so the caught squares keep alternating.
                if (primitive.tag == "arcade_black_square")
                    lastPrimitiveWasBlackSquare = false;
                else
                    if (primitive.tag == "arcade_white_square")
                        lastPrimitiveWasBlackSquare = true;
                removeFromPrimitivesFalling.Add(new KeyValuePair<ArcadeSpriteData, bool>(figure, true));
            }
        }
        foreach (var figure in removeFromPrimitivesFalling)
        {
            primitivesFalling.Remove(figure.Key);
            if (figure.Value)
                Destroy(figure.Key.primitive);
        }
    }
    /// <summary>
    /// Pairs a spawned figure with its index into shotPrimitives, which is -1 for the burst, and
    /// its horizontal direction sign.
    /// </summary>
    class ArcadeSpriteData
    {
        public ArcadeSpriteData(GameObject theObject, int number, float offsetX = 0)
        {
            primitive = theObject;
            spriteNumber = number;
            xOffset = offsetX;
        }
        public GameObject primitive;
        public int spriteNumber;
        public float xOffset;
    }
    /// <summary>
    /// The phases in the order the scene moves through them, except that CLEAR_TOUCHED loops back
    /// to PLAY_TOUCH between rounds.
    /// </summary>
    enum States
    {
        WALK_CHEDDAR,
        VOLCANO_START,
        VOLCANO_SHOT,
        PLAY_ARCADE,
        PLAY_COUNT,
        PLAY_TOUCH,
        CLEAR_TOUCHED,
        REWARD,
        GREAT,
        GOTO_NEXT_SCENE,
    }
}
