/*
 * Runs a square-counting scene as one state machine driven from Update, in this order: narrated
 * words are highlighted one at a time, the children of a 2x2 board are shown in turn, and the
 * player taps the nine cells of a 3x3 board. A hand sprite then traces the top-left 2x2 outline,
 * and the player drags lines between grid corners to outline the larger squares until the count
 * reaches fourteen. Segments being drawn are Line objects in linesToDraw; once weHaveASquareDrawn
 * and saveSquare accept them they are copied into remainLines, and OnPostRender draws both lists
 * with immediate-mode GL. After that the player taps the right numbered button, a reward plays,
 * and the scene slides off before the next scene is requested. Hint states pause the flow, keep
 * the interrupted state in prevState and return to it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class theme5_cut4_squares : MonoBehaviour
{
    public GameObject sceneContainer;

    public GameObject sceneObjects;
    public GameObject chedderHand;
    public GameObject numbersContainer;
    public GameObject finalButton;
    public GameObject backPadObject;
    public GameObject lightObject;
    /// <summary>
    /// Audio clip names played in order during SHOW_WORDS, one per entry of wordsToShow, so this
    /// array needs at least as many entries as wordsToShow.
    /// </summary>
    string[] resources = { "how", "many", "squares", "are", "on", "this", "wall" };
    /// <summary>
    /// Squares the player has not yet outlined, filled in Start and pruned by saveSquare; the hints
    /// use its first entry and its count.
    /// </summary>
    List<Square> squaresHidden = new List<Square>();
    public GameObject linePartPrefab;
    public GameObject linesParent;
    public AbstractHint hint;
    public float betweenBlocksTime;
    public float moveSpeedInMeters;
    public float fadeDuration;
    /// <summary>
    /// Delay before each word in SHOW_WORDS, indexed like wordsToShow, so it needs at least as many
    /// entries.
    /// </summary>
    public float[] timeBetweenWords;

    public GameObject[] wordsToShow;
    public GameObject board3x3;
    public GameObject board2x2;
    public GameObject squareHighPrefab;
    public GameObject textObject;

    GameObject lineLeft, lineDown, lineRight, lineUp;

    public Sprite new14Sprite;
	public List<Collider2D> incorrectButtons;
    /// <summary>
    /// Serves as the exclusive upper bound of the 1-based cell numbers scanned in nearCross (cells
    /// 1 to 9), and as the square count set when the hand demonstration ends.
    /// </summary>
    const int lineWidthConst = 10;
    int currentWordNumber;
    /// <summary>
    /// Reused by several states: the index of the board2x2 child on show, then the number of cells
    /// tapped, then the number of squares found (10 to 14).
    /// </summary>
    int currentBlockNumber;
    /// <summary>
    /// Seconds since the current state or step began; it keeps running during hint states.
    /// </summary>
    float currentStateTime;

    visual_manager visualManager;
    Material lineMaterial;

    List<Line> linesToDraw;
    List<Line> remainLines;

    /// <summary>
    /// Segment that follows the pointer or the hand; null when no segment is in progress.
    /// </summary>
    Line currentLineRef;
    /// <summary>
    /// Tolerance in world units for edge tests and for how saveSquare decides between 2-cell and
    /// 3-cell lines.
    /// </summary>
    private const float eps=1;

    enum States
    {
        SHOW_WORDS,
        PLAY_FIRST_BLOCK,
        SHOW_HIDDEN2x2,
        TOUCH_9_SQUARES,
        DRAW_HIDDEN3x3,
        DRAW_MYSELF,
        FADE_LINE,
        CONGRATS,
        WAIT_BUTTON,
        REWARD,
        OPEN_DOOR,
        HINT_COUNTING_NUMBER,
        HINT_COUNTING_FIND,
        HINT_SHOW_14
    }

    enum HandDrawEdge
    {
        LEFT,
        DOWN,
        RIGHT,
        UP
    }

    enum DrawingState
    {
        square2x2,
        square3x3,
        Undefined
    }

    States state;
    HandDrawEdge edge;
    /// <summary>
    /// One flag per 3x3 cell in row-major order from the top-left, set when the player taps that
    /// cell.
    /// </summary>
    bool[] touched3x3cells;
    bool bigSquareDrawn;
    /// <summary>
    /// Set after a segment is finished while the button is still held, so the next frame can start
    /// the following segment without a fresh press.
    /// </summary>
    bool continueDrawing;
    /// <summary>
    /// Tracks which square size the current drag is building; square3x3 locks the 3-cell branch in
    /// DRAW_MYSELF.
    /// </summary>
    DrawingState drawing2x2;
    /// <summary>
    /// Hidden square that OnPostRender outlines in green for about two seconds during a hint.
    /// </summary>
    Square hintedSquare;
    Sprite original14Sprite;
    States prevState;
    float timer_hint;

    private void __I_AM_IOS_LINQ_HACK_FUNC()
    {
        List<int> a = new List<int>();
    }

    float upperEdgeY()
    {
        // Top edge of the 3x3 board in world space, from its transform and renderer bounds; the
        // other edge helpers work the same way on other axes.
        return board3x3.transform.position.y + board3x3.renderer.bounds.size.y * 0.5f;
    }

    float bottomEdgeY()
    {
        return board3x3.transform.position.y - board3x3.renderer.bounds.size.y * 0.5f;
    }

    float leftEdgeX()
    {
        return board3x3.transform.position.x - board3x3.renderer.bounds.size.x * 0.5f;
    }

    float rightEdgeX()
    {
        return board3x3.transform.position.x + board3x3.renderer.bounds.size.x * 0.5f;
    }

    /// <summary>
    /// Returns the world centre of a cell given its 0-based row-major index. For example 4 gives
    /// column 1, row 1, which is the middle cell. Only x and y are set; z stays 0.
    /// </summary>
    Vector3 posCenter(int number)
    {
        int i = number % 3;
        int j = number / 3;
        Vector3 res = new Vector3();
        float sizeX = rightEdgeX() - leftEdgeX();
        float sizeY = upperEdgeY() - bottomEdgeY();
        res.x = leftEdgeX() + sizeX * (i + 0.5f) / 3f;
        res.y = upperEdgeY() - sizeY * (j + 0.5f) / 3f;
        return res;
    }

    /// <summary>
    /// Maps a world point to a 1-based cell number j + 3*i, where i is the row counted from the top
    /// and j is the column from 1 to 3; a point outside the board gives 0. For example the
    /// top-right cell gives 0*3 + 3 = 3, and the centre gives 1*3 + 2 = 5.
    /// </summary>
    int touchedSquare3x3(Vector3 position)
    {
        float side_y = upperEdgeY() - bottomEdgeY();
        float side_x = rightEdgeX() - leftEdgeX();
        if (position.x < leftEdgeX() || position.x > rightEdgeX() ||
            position.y > upperEdgeY() || position.y < bottomEdgeY())
        {
            return 0;
        }

        int i = 0, j = 0;
        if (position.y < bottomEdgeY() + (side_y * 2f / 3f) &&
            position.y > bottomEdgeY() + (side_y / 3f))
        {
            i = 1;
        }
        else if (position.y < bottomEdgeY() + (side_y / 3f))
        {
            i = 2;
        }

        j = 1;
        if (position.x > leftEdgeX() + (side_x / 3f) &&
            position.x < leftEdgeX() + (side_x * 2f / 3f))
        {
            j = 2;
        }
        else if (position.x > leftEdgeX() + (side_x * 2f / 3f))
        {
            j = 3;
        }

        return j + 3 * i;
    }

    /// <summary>
    /// x of the top-left corner of a 1-based cell. For cell 5, (5-1)%3 = 1, so the result is
    /// leftEdgeX plus one cell side.
    /// </summary>
    float square3x3LeftUpperX(int blockNumber)
    {
        int i = (blockNumber - 1) % 3;
        return leftEdgeX() + square3x3Side() * i;
    }

    float square3x3LeftUpperY(int blockNumber)
    {
        int j = (blockNumber - 1) / 3;
        return upperEdgeY() - j * square3x3Side();
    }

    /// <summary>
    /// Side of one grid cell, taken from the board width alone, so the board is treated as square.
    /// </summary>
    float square3x3Side()
    {
        return board3x3.renderer.bounds.size.x / 3f;
    }

    /// <summary>
    /// Snapping radius around a grid corner, a third of a cell side.
    /// </summary>
    float captureArea()
    {
        return square3x3Side() * 0.33f;
    }

    /// <summary>
    /// Snaps a point to a grid corner: it scans the four corners of cells 1 to 9 in order and
    /// returns the first one closer than captureArea, keeping the z of pos. If none is close enough
    /// it returns Vector3.zero and sets isNear to false.
    /// </summary>
    Vector3 nearCross(Vector3 pos, out bool isNear)
    {
        
        for(int i = 1; i < lineWidthConst; i++)
        {
            Vector3 leftUp = new Vector3(square3x3LeftUpperX(i), square3x3LeftUpperY(i), pos.z);
            Vector3 rightUp = new Vector3(square3x3LeftUpperX(i) + square3x3Side(), square3x3LeftUpperY(i), pos.z);
            Vector3 leftDown = new Vector3(square3x3LeftUpperX(i), square3x3LeftUpperY(i) - square3x3Side(), pos.z);
            Vector3 rightDown = new Vector3(square3x3LeftUpperX(i) + square3x3Side(), square3x3LeftUpperY(i) - square3x3Side(), pos.z);
            if (Vector3.Distance(leftUp, pos) < captureArea())
            {
                isNear = true;
                return leftUp;
            }
            if (Vector3.Distance(rightUp, pos) < captureArea())
            {
                isNear = true;
                return rightUp;
            }
            if (Vector3.Distance(leftDown, pos) < captureArea())
            {
                isNear = true;
                return leftDown;
            }
            if (Vector3.Distance(rightDown, pos) < captureArea())
            {
                isNear = true;
                return rightDown;
            }
        }
        
        isNear = false;
        return Vector3.zero;
    }


    /// <summary>
    /// Compares only x and y, so lines at different depths still count as matching.
    /// </summary>
    static bool approximatelyEquals(Vector3 a, Vector3 b)
    {
        return Mathf.Approximately(a.x, b.x) && Mathf.Approximately(a.y, b.y);
    }

    /// <summary>
    /// True when the point lies on one of the four outer board edges, using Mathf.Approximately's
    /// tight tolerance.
    /// </summary>
    bool isOnEdge(Vector3 crossPos)
    {
        return Mathf.Approximately(crossPos.x, leftEdgeX()) ||
               Mathf.Approximately(crossPos.x, rightEdgeX()) ||
               Mathf.Approximately(crossPos.y, upperEdgeY()) ||
               Mathf.Approximately(crossPos.y, bottomEdgeY());
    }

    void Start()
    {
        scene_event_dispatcher.SetupNextSceneLoad("gf_theme6");
        // Builds a material from inline ShaderLab source with alpha blending and no depth writes
        // or culling, so the GL lines in OnPostRender can fade through their alpha.
        lineMaterial = new Material("Shader \"Lines/Colored Blended\" {SubShader { Pass { " + "    Blend SrcAlpha OneMinusSrcAlpha " + "    ZWrite Off Cull Off Fog { Mode Off } " + "    BindChannels { " + "     Bind \"vertex\", vertex Bind \"color\", color }}}}");
        lineMaterial.hideFlags = HideFlags.HideAndDontSave;
        lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
        sceneContainer.SetActive(true);
        Camera.main.orthographicSize = camera_utils.getCameraOrthographicSizeByWidth(19.2f);
        state = States.SHOW_WORDS;
        currentWordNumber = 0;
        currentStateTime = 0f;

        board2x2.SetActive(false);
        board3x3.SetActive(true);

        textObject.transform.position = new Vector3(textObject.transform.position.x, 0.025f, textObject.transform.position.z);

        // Every cell starts untapped; makeHint and the tap handler look for the first false entry.
        touched3x3cells = new bool[9];
        for (int i = 0; i < 9; i++)
        {
            touched3x3cells[i] = false;
        }

        linesToDraw = new List<Line>();
        remainLines = new List<Line>();
        edge = HandDrawEdge.LEFT;

        lightObject.transform.position = Camera.main.transform.position = new Vector3(0f, 0f, -10f);

        visualManager = GameObject.Find("scene_processor").GetComponent<visual_manager>();
        visualManager.textAtBottom = true;

        visualManager.linesNumber = 1;

        // Lists the squares the player must still find: three 2x2 squares given by their top-left
        // corners (one cell down, one cell right, and one cell diagonally from the board corner)
        // plus the full 3x3 board. The top-left 2x2 square is left out because the hand
        // demonstration draws it.
        squaresHidden.Add(new Square(new Vector3(leftEdgeX(), upperEdgeY() - square3x3Side()), square3x3Side() * 2));
        squaresHidden.Add(new Square(new Vector3(leftEdgeX() + square3x3Side(), upperEdgeY()), square3x3Side() * 2));
        squaresHidden.Add(new Square(new Vector3(leftEdgeX() + square3x3Side(), upperEdgeY() - square3x3Side()), square3x3Side() * 2));
        squaresHidden.Add(new Square(new Vector3(leftEdgeX(), upperEdgeY()), square3x3Side() * 3));
    }

    /// <summary>
    /// Starts a state-specific hint and stores the interrupted state in prevState. During tapping
    /// it starts only while some cell is untapped, and during free drawing only while hidden
    /// squares remain. While waiting for the button it swaps the final button's sprite, and Update
    /// swaps it back after one second.
    /// </summary>
    private void makeHint()
    {
        if (state == States.TOUCH_9_SQUARES)
        {
            int index = touched3x3cells.ToList().FindIndex(x => !x);
            if (index < 0)
            {
                return;
            }

            visualManager.play("hint_counting_squares1", 0, float.MaxValue);
            prevState = state;
            state = States.HINT_COUNTING_NUMBER;
        }
        else if (state == States.DRAW_MYSELF)
        {
            if (squaresHidden.Count > 0)
            {
                visualManager.play("hint_counting_squares1", 0, float.MaxValue);
                prevState = state;
                state = States.HINT_COUNTING_NUMBER;
            }
        }
        else if (state == States.WAIT_BUTTON)
        {
            original14Sprite = finalButton.GetComponent<SpriteRenderer>().sprite;
            finalButton.GetComponent<SpriteRenderer>().sprite = new14Sprite;
            prevState = state;
            state = States.HINT_SHOW_14;
            currentStateTime = 0f;
        }
    }
    
    void Update()
    {
        // The script must be on the main camera, because OnPostRender only fires for a camera.
        if (gameObject != Camera.main.transform.gameObject)
        {
            Debug.LogError("Script theme5_cut4 not attached to main camera");
        }

        currentStateTime += Time.deltaTime;
        // The hint states are checked first and each returns, so the main flow and all input are
        // paused until the hint ends.
        if (state == States.HINT_SHOW_14)
        {
            if (currentStateTime > 1f)
            {
                finalButton.GetComponent<SpriteRenderer>().sprite = original14Sprite;
                state = prevState;
            }
            return;
        }
        if (state == States.HINT_COUNTING_NUMBER)
        {
            // Once the first hint narration ends, either a highlight appears on the first untapped
            // cell and fades over 4 seconds, or the first hidden square is handed to OnPostRender
            // to outline.
            if (!visualManager.isPlaying())
            {
                state = States.HINT_COUNTING_FIND;
                if (prevState == States.TOUCH_9_SQUARES)
                {
                    int index = touched3x3cells.ToList().FindIndex(x => !x);
                    GameObject square = Instantiate(squareHighPrefab, posCenter(index), Quaternion.identity) as GameObject;
                    disappear_object d = square.AddComponent<disappear_object>();
                    d.duration = 4f;
                    d.doDestroy = true;
                    d.enabled = true;
                }
                if (prevState == States.DRAW_MYSELF && squaresHidden.Count > 0)
                {
                    hintedSquare = squaresHidden[0];
                }
            }
            return;
        }
        if (state == States.HINT_COUNTING_FIND)
        {
            // Waits until the clip named after the next count is not playing, then adds a second
            // narration only when more than one hidden square is left.
            if (!visualManager.isPlaying((currentBlockNumber + 1).ToString()))
            {
                if (squaresHidden.Count > 1)
                {
                    visualManager.play("hint_counting_squares2", 0, float.MaxValue);
                }

                state = prevState;
            }
            return;
        }

        if (state == States.SHOW_WORDS)
        {
            // Each word waits for its own delay and for silence, then turns yellow and its clip
            // plays. After the last word the 2x2 board replaces the 3x3 board.
            if (currentStateTime > timeBetweenWords[currentWordNumber] && !visualManager.isPlaying())
            {
                wordsToShow[currentWordNumber].renderer.material.SetColor("_Color", Color.yellow);
                currentStateTime = 0f;
                currentWordNumber++;
                currentBlockNumber = 0;

                visualManager.play(resources[currentWordNumber - 1], 0, float.MaxValue);

                if (currentWordNumber >= wordsToShow.Length)
                {
                    state = States.PLAY_FIRST_BLOCK;
                    board2x2.SetActive(true);
                    board3x3.SetActive(false);
                }
                return;
            }
        }

        // Shows the first child of board2x2 with the clip "square_1" once the word narration has
        // finished.
        if (state == States.PLAY_FIRST_BLOCK && !visualManager.isPlaying())
        {
            state = States.SHOW_HIDDEN2x2;
            board2x2.transform.GetChild(currentBlockNumber).gameObject.SetActive(true);
            visualManager.play("square_" + (currentBlockNumber + 1), 0, float.MaxValue);

        }

        // Each child of board2x2 stays visible for at least betweenBlocksTime and until its clip
        // ends, then the next child is shown. After the last child the 3x3 board returns and the
        // nine-cell tapping starts, with hints enabled.
        if (state == States.SHOW_HIDDEN2x2 && !visualManager.isPlaying() && currentStateTime > betweenBlocksTime)
        {
            currentStateTime = 0;
            board2x2.transform.GetChild(currentBlockNumber).gameObject.SetActive(false);
            if (currentBlockNumber >= board2x2.transform.childCount - 1)
            {
                board2x2.SetActive(false);
                board3x3.SetActive(true);
                state = States.TOUCH_9_SQUARES;
                hint_system.SetHints(new[] { hint });

                visualManager.setDefaultText("Press nine squares");
                visualManager.play("more_squares", 0, float.MaxValue);
                currentBlockNumber = 0;
                return;
            }
            else
            {
                board2x2.transform.GetChild(++currentBlockNumber).gameObject.SetActive(true);
                visualManager.play("square_" + (currentBlockNumber + 1), 0, float.MaxValue);
            }
        }
        
        

        if (state == States.TOUCH_9_SQUARES && Input.GetMouseButtonDown(0))
        {
            // touchedSquare3x3 returns 1 to 9 for a hit and 0 for a miss, so index - 1 addresses
            // touched3x3cells and posCenter.
            int index = touchedSquare3x3(Camera.main.ScreenToWorldPoint(Input.mousePosition));
            if (index > 0)
            {
                // A new cell plays the next count clip ("1" to "9") and flashes a highlight for 1
                // second. A repeated tap plays the incorrect-count clip and leaves the count
                // unchanged.
                if (!touched3x3cells[index - 1])
                {
                    touched3x3cells[index - 1] = true;
                    visualManager.play((currentBlockNumber + 1).ToString(), 0, float.MaxValue);
                    GameObject square = Instantiate(squareHighPrefab, posCenter(index - 1), Quaternion.identity) as GameObject;
                    disappear_object d = square.AddComponent<disappear_object>();
                    d.duration = 1f;
                    d.doDestroy = true;
                    d.enabled = true;
                    currentBlockNumber++;
                }
                else
                {
                    visualManager.play("incorrect_counting_squares1", 0, float.MaxValue);
                }

                
            }

            // After nine distinct cells the hand demonstration starts. Its first Line sits on the
            // top-left board corner with alpha 0, so only the growing sprite segments show while
            // the hand moves.
            if (currentBlockNumber > 8)
            {
                currentStateTime = 0f;
                currentBlockNumber = 0;
                chedderHand.SetActive(true);
                visualManager.setDefaultText(null);
                state = States.DRAW_HIDDEN3x3;

                hint_system.ClearHints();

                currentLineRef = new Line();
                bool dummy = false;
                currentLineRef.start = currentLineRef.end = nearCross(
                                                                new Vector3(square3x3LeftUpperX(1),
                                                                square3x3LeftUpperY(1),
                                                                linePartPrefab.transform.position.z), out dummy);
                linesToDraw.Add(currentLineRef);
                currentLineRef.alpha = 0;

                lineLeft = Instantiate(linePartPrefab, currentLineRef.start, Quaternion.identity) as GameObject;
                lineLeft.transform.parent = linesParent.transform;
                return;
            }
        }

        

        // Draw hidden 3x3 square
        if (state == States.DRAW_HIDDEN3x3)
        {
            // The hand traces a square two cells wide counter-clockwise from the top-left corner:
            // down, right, up, then left. Each frame it extends the active sprite segment and the
            // hidden Line by the same step dv.
            Vector3 dv = Vector3.zero;
            bool changing_direction = false;
            // Line to bottom
            if (edge == HandDrawEdge.LEFT)
            {
                // Turns once the end is more than two cell sides below the top edge, and starts a
                // new sprite segment at that point.
                if (currentLineRef.end.y < square3x3LeftUpperY(1) - 2 * square3x3Side())
                {
                    edge = HandDrawEdge.DOWN;
                    changing_direction = true;

                    lineDown = Instantiate(linePartPrefab, currentLineRef.end, Quaternion.identity) as GameObject;
                    lineDown.transform.parent = linesParent.transform;
                }
                else
                {
                    dv = new Vector3(0, -Time.deltaTime * moveSpeedInMeters);
                    // Stretches the segment along the direction of motion and moves its centre by
                    // half the step, so the far end follows the hand while the start stays in
                    // place.
                    lineLeft.transform.localScale += dv * 2 / linePartPrefab.renderer.bounds.size.x;
                    lineLeft.transform.position += dv * 0.5f;
                }
            }
                // Line to right
            else if (edge == HandDrawEdge.DOWN)
            {
                if (currentLineRef.end.x > square3x3LeftUpperX(1) + 2 * square3x3Side())
                {
                    edge = HandDrawEdge.RIGHT;
                    changing_direction = true;

                    lineRight = Instantiate(linePartPrefab, currentLineRef.end, Quaternion.identity) as GameObject;
                    lineRight.transform.parent = linesParent.transform;
                }
                else
                {
                    dv = new Vector3(Time.deltaTime * moveSpeedInMeters, 0);
                    lineDown.transform.localScale += dv * 2 / linePartPrefab.renderer.bounds.size.x;
                    lineDown.transform.position += dv * 0.5f;
                }
            }
                // Line to top
            else if (edge == HandDrawEdge.RIGHT)
            {
                if (currentLineRef.end.y > square3x3LeftUpperY(1))
                {
                    edge = HandDrawEdge.UP;
                    changing_direction = true;

                    lineUp = Instantiate(linePartPrefab, currentLineRef.end, Quaternion.identity) as GameObject;
                    lineUp.transform.parent = linesParent.transform;
                }
                else
                {
                    dv = new Vector3(0, Time.deltaTime * moveSpeedInMeters);
                    lineRight.transform.localScale += dv * 2 / linePartPrefab.renderer.bounds.size.x;
                    lineRight.transform.position += dv * 0.5f;
                }
            }
                // Line to left
            else if (edge == HandDrawEdge.UP)
            {
                // Closing the outline: the end snaps onto the start corner, the sprites are
                // removed, and the four Lines become fully visible. saveSquare then records them,
                // and the count is set to 10 before the fade.
                if (currentLineRef.end.x < square3x3LeftUpperX(1))
                {
                    bool dummy = false;
                    currentLineRef.end = nearCross(currentLineRef.end, out dummy);
                    drawing2x2 = DrawingState.Undefined;
                    continueDrawing = false;
                    state = States.FADE_LINE;
                    currentStateTime = 0;
                    currentBlockNumber = lineWidthConst;
                    visualManager.play("10", 0, float.MaxValue);
                    bigSquareDrawn = false;

                    chedderHand.SetActive(false);

                    Destroy(lineUp);
                    Destroy(lineDown);
                    Destroy(lineLeft);
                    Destroy(lineRight);
                    foreach (var l in linesToDraw)
                    {
                        l.alpha = 1;
                    }

                    saveSquare();

                    currentLineRef = null;
                    return;
                }
                else
                {
                    dv = new Vector3(-Time.deltaTime * moveSpeedInMeters, 0);
                    lineUp.transform.localScale += dv * 2 / linePartPrefab.renderer.bounds.size.x;
                    lineUp.transform.position += dv * 0.5f;
                }
            }

            // At each turn the finished Line's end is snapped to the nearest corner and a
            // zero-length Line starts there, so the sides join exactly. The hand does not move on
            // that frame.
            if (changing_direction)
            {

                bool dummy = false;
                currentLineRef.end = nearCross(currentLineRef.end, out dummy);


                Line newLine = new Line();
                newLine.start = newLine.end = new Vector3(currentLineRef.end.x, currentLineRef.end.y, currentLineRef.end.z);
                currentLineRef = newLine;
                linesToDraw.Add(newLine);
                newLine.alpha = 0;

                currentStateTime = 0;
            }
            else
            {
                chedderHand.transform.position += dv;
                currentLineRef.end += dv;
            }
        }
        
            
        
        if (state == States.DRAW_MYSELF)
        {
            Vector3 realPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            // A segment can start only near a grid corner. If segments already exist it must start
            // at the end of the last one, which keeps the outline continuous.
            if (Input.GetMouseButtonDown(0) || (continueDrawing && Input.GetMouseButton(0)))
            {
                if (currentLineRef == null)
                {
                    bool isNear = false;
                    Vector3 nearestCross = nearCross(new Vector3(realPos.x, realPos.y), out isNear);

                    if (isNear)
                    {
						bool was_button_on_new_line = true;
						if (linesToDraw.Count > 0)
						{
							was_button_on_new_line = approximatelyEquals(nearestCross, linesToDraw[linesToDraw.Count - 1].end);
						}
						if (was_button_on_new_line)
						{
							currentLineRef = new Line();
							linesToDraw.Add(currentLineRef);
							currentLineRef.end = currentLineRef.start = nearestCross;
						}
						
                    }
                }

				
            }

            if (currentLineRef != null && Input.GetMouseButton(0))
            {
                // Dragging beyond the board plus the snapping margin drops the whole outline in
                // progress.
                if (realPos.x < leftEdgeX() - captureArea() || realPos.x > leftEdgeX() + square3x3Side() * 3 + captureArea() ||
                    realPos.y > upperEdgeY() + captureArea() || realPos.y < upperEdgeY() - square3x3Side() * 3 - captureArea())
                {
                    clearLines("out of capture area");
                    return;
                }

                // Keeps the segment horizontal or vertical by following the larger pointer offset.
                // With start (0,0) and pointer (3,1) the end becomes (3,0).
                if (Mathf.Abs(realPos.x - currentLineRef.start.x) > Mathf.Abs(realPos.y - currentLineRef.start.y))
                {
                    currentLineRef.end = new Vector3(realPos.x, currentLineRef.start.y, currentLineRef.start.z);
                }
                else
                {
                    currentLineRef.end = new Vector3(currentLineRef.start.x, realPos.y, currentLineRef.start.z);
                }

                bool isNear = false;
                Vector3 nearestCross = nearCross(currentLineRef.end, out isNear);
                
                bool is3x3UnderConstruction = false;
                // Checks whether the player has kept going straight past a two-cell side. The
                // corner near the pointer is compared with the ends of the last two segments; if
                // it is more than two sides plus the margin away and both segments have the same
                // orientation, the drag switches to building the 3x3 square.
                bool decisionForChangingSquareSize = linesToDraw.Count > 1 &&
                                                     !bigSquareDrawn &&
                                                     drawing2x2 != DrawingState.square3x3;
                bool is3x3Construct = false;
                if (decisionForChangingSquareSize)
                {
                    float[] distanceToLasts = new float[4];
                    distanceToLasts[0] = (nearestCross - linesToDraw[linesToDraw.Count - 1].start).magnitude;
                    distanceToLasts[1] = (nearestCross - linesToDraw[linesToDraw.Count - 1].end).magnitude;
                    distanceToLasts[2] = (nearestCross - linesToDraw[linesToDraw.Count - 2].start).magnitude;
                    distanceToLasts[3] = (nearestCross - linesToDraw[linesToDraw.Count - 2].end).magnitude;

                    float maxDistance = Mathf.Max(distanceToLasts);
                    is3x3Construct = maxDistance > 2 * square3x3Side() + captureArea();
                }
                if (decisionForChangingSquareSize && is3x3Construct &&
                    linesToDraw[linesToDraw.Count - 1].iAmHorizontal()
                        == linesToDraw[linesToDraw.Count - 2].iAmHorizontal())
                {
                    drawing2x2 = DrawingState.square3x3;
                    is3x3UnderConstruction = true;
                }

                // In 3x3 mode a segment is accepted when it is about three sides long or has just
                // been merged. The merge replaces every segment so far with one line from the
                // older segment's start to the newest end; for example (0,0)-(2s,0) followed by
                // (2s,0)-(3s,0) becomes (0,0)-(3s,0).
                if (isNear && drawing2x2 == DrawingState.square3x3)
                {
                    if (Mathf.Abs(Vector3.Distance(nearestCross, currentLineRef.start) - 3 * square3x3Side()) < captureArea() ||
                        is3x3UnderConstruction)
                    {
                        drawing2x2 = DrawingState.square3x3;
                        currentLineRef.end = nearestCross;
                        if (is3x3UnderConstruction)
                        {
                            Line convertedLine = new Line();
                            convertedLine.end = linesToDraw[linesToDraw.Count - 1].end;
                            convertedLine.start = linesToDraw[linesToDraw.Count - 2].start;
                            linesToDraw.Clear();
                            linesToDraw.Add(convertedLine);
                            currentLineRef = convertedLine;
                        }

                        // A 3x3 side has to lie on the board outline, otherwise the outline is
                        // cleared. Four connected sides are passed to saveSquare, which rejects a
                        // repeat and plays "other_line"; an accepted outline advances the count
                        // and starts the fade.
                        if (thisLineIsOnEdge(currentLineRef))
                        {
                            currentLineRef = null;
                            continueDrawing = true;
                            if (weHaveASquareDrawn())
                            {
                                if (!saveSquare())
                                {
                                    clearLines("drawing 3x3: !saveSquare");
                                    visualManager.play("other_line", 0f, float.MaxValue);
                                    return;
                                }
                                state = States.FADE_LINE;
                                currentStateTime = 0;
                                drawing2x2 = DrawingState.square2x2;
                                currentBlockNumber++;
                                visualManager.play(currentBlockNumber.ToString(), 0, float.MaxValue);
                                bigSquareDrawn = true;
                                continueDrawing = false;
                            }
                        }
                        else
                        {
                            clearLines("drawing 3x3: line is not edge");
                        }
                        return;
                    }
                }
                else if (isNear && Mathf.Abs(Vector3.Distance(nearestCross, currentLineRef.start) - 2 * square3x3Side()) < captureArea() 
                        && drawing2x2 != DrawingState.square3x3 )
                {
                    drawing2x2 = DrawingState.square2x2;
                    currentLineRef.end = nearestCross;
                    currentLineRef = null;
                    continueDrawing = true;

                    if (weHaveASquareDrawn())
                    {
                        if (!saveSquare())
                        {
                            clearLines("drawing 2x2: !saveSquare");
                            visualManager.play("other_line", 0f, float.MaxValue);
                            return;
                        }
                        state = States.FADE_LINE;
                        currentStateTime = 0;
                        drawing2x2 = DrawingState.Undefined;
                        currentBlockNumber++;
                        visualManager.play(currentBlockNumber.ToString(), 0, float.MaxValue);
                        continueDrawing = false;
                    }
                }
            }

            // Releasing the button without four valid sides discards the outline, so each square
            // has to be drawn in one continuous drag.
            if (Input.GetMouseButtonUp(0))
            {
                if (!weHaveASquareDrawn())
                {
                    clearLines("not a square and button released");
                }
            }
            return;
        }

        if (state == States.FADE_LINE)
        {
            // Fades the last four segments, which form the square just accepted, from alpha 1 to 0
            // over fadeDuration. It needs at least four entries in linesToDraw, which any accepted
            // square provides.
            for (int i = 1; i < 5; i++)
            {
                linesToDraw[linesToDraw.Count - i].alpha = 1 - currentStateTime / fadeDuration;
            }

            if (currentStateTime > fadeDuration)
            {
                // Below fourteen squares, play returns to free drawing with the saved grey lines
                // still shown. At fourteen it waits for the "14" clip to finish, then clears all
                // lines and congratulates.
                if (currentBlockNumber < 14)
                {
                    state = States.DRAW_MYSELF;
                    drawing2x2 = DrawingState.Undefined;
                    clearLines("faded < 14");
                    hint_system.SetHints(new[] { hint });
                }
                else
                {
                    if (visualManager.isPlaying("14"))
                    {
                        return;
                    }
                    clearLines("faded == 14");
                    remainLines.Clear();
                    state = States.CONGRATS;
                    currentStateTime = 0;
                    visualManager.play("congratulations", 0, 17);
                }
                currentStateTime = 0;
                return;
            }
        }

        // After the congratulations clip, the numbered buttons appear and the scene waits for a
        // tap.
        if (state == States.CONGRATS && !visualManager.isPlaying("congratulations"))
        {
            currentStateTime = 0f;
            visualManager.play("press_brick", 0f, float.MaxValue);
            numbersContainer.SetActive(true);
            state = States.WAIT_BUTTON;
            return;
        }

        if (state == States.WAIT_BUTTON && Input.GetMouseButtonDown(0))
        {
            Vector3 touchPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Only a tap on finalButton's collider counts as correct; colliders listed in
            // incorrectButtons give spoken feedback, and other taps are ignored.
            Collider2D collider = Physics2D.OverlapPoint(new Vector2(touchPosition.x, touchPosition.y));
            if (collider != null && collider.gameObject == finalButton)
            {
                state = States.REWARD;
				hint_system.ClearHints();
                currentStateTime = 0f;
                finalButton.GetComponent<SpriteRenderer>().sprite = new14Sprite;
                Camera.main.backgroundColor = Color.black;
                visualManager.play("cool", 0f, float.MaxValue);
                rewards_system.GetInstance().Reward(reward_enum.Game_15);
            }
			else if (incorrectButtons.Find(x => x == collider) != null)
			{
                visualManager.play("incorrect_counting_squares2", 0, float.MaxValue);
			}
        }

        // Waits until the reward system has finished before the scene slides away.
        if (state == States.REWARD && !rewards_system.GetInstance().IsPlayerRewardingNow())
        {
            state = States.OPEN_DOOR;
        }

        if (state == States.OPEN_DOOR)
        {
            // Slides the back pad and scene objects left each frame and asks for a scene change
            // once the pad's right edge has passed the camera's left edge.
            Vector3 dv = new Vector3(-Time.deltaTime * moveSpeedInMeters, 0);
            backPadObject.transform.position += dv;
            sceneObjects.transform.position += dv;
            if (backPadObject.transform.position.x + backPadObject.renderer.bounds.size.x * 0.5f <
                Camera.main.transform.position.x - camera_utils.getCameraWidth() * 0.5f)
            {
                scene_event_dispatcher.RequestSceneChange();
            }
        }
        
    }

    /// <summary>
    /// Resets only the outline in progress; squares already saved in remainLines stay. The cause
    /// string is written to the debug log.
    /// </summary>
    void clearLines(string cause)
    {
        Debug.Log(cause);
        currentLineRef = null;
        continueDrawing = false;
        linesToDraw.Clear();
        drawing2x2 = DrawingState.Undefined;
    }

    /// <summary>
    /// Accepts a finished outline only if none of its segments matches a saved segment in either
    /// direction, so redrawing a found square fails. Accepted segments are copied into remainLines
    /// at alpha 0.5 and stay on screen. Then every saved segment is checked against the hidden
    /// squares, with either of its ends taken as a top-left corner.
    /// </summary>
    bool saveSquare()
    {
        bool result = true;
        foreach (var line in linesToDraw)
        {
            result = result && !remainLines.Where(x => x.isEqual(line)).Any();
        }
        if (!result)
        {
            return false;
        }

        foreach (var line in linesToDraw)
        {
            var copy = new Line();
            copy.start = line.start; copy.end = line.end; copy.alpha = 0.5f;
            remainLines.Add(copy);
        }

        List<Square> squareForDelete = new List<Square>();
        foreach (var line in remainLines)
        {
            var squareSmall1 = new Square(line.start, square3x3Side() * 2);
            var squareBig1 = new Square(line.start, square3x3Side() * 3);
            var squareSmall2 = new Square(line.end, square3x3Side() * 2);
            var squareBig2 = new Square(line.end, square3x3Side() * 3);
            foreach (var square in squaresHidden)
            {
                // Chooses the candidate size from the segment length. With a side of 2, a 2x2 edge
                // is 4 long and a 3x3 edge is 6; the threshold is 2*2 + 1 = 5, so only the 6-long
                // edge matches the 3x3 square.
                if (Vector3.Distance(line.end, line.start) > 2f * square3x3Side() + eps)
                {
                    if (squareBig1.Equals(square) || squareBig2.Equals(square))
                    {
                        squareForDelete.Add(square);
                    }
                }
                else
                {
                    if (squareSmall1.Equals(square) || squareSmall2.Equals(square))
                    {
                        squareForDelete.Add(square);
                    }
                }
            }
        }
        foreach (var square in squareForDelete)
        {
            squaresHidden.Remove(square);
        }
        return result;
    }

    /// <summary>
    /// Judges the segment by its end point alone: a horizontal one must lie within eps of the top
    /// or bottom edge, any other within eps of the left or right edge.
    /// </summary>
    bool thisLineIsOnEdge(Line sample)
    {
        if (sample.iAmHorizontal())
        {
            return Mathf.Abs(sample.end.y - upperEdgeY()) < eps || Mathf.Abs(sample.end.y - bottomEdgeY()) < eps;
        }
        return Mathf.Abs(sample.end.x - leftEdgeX()) < eps || Mathf.Abs(sample.end.x - rightEdgeX()) < eps;

    }

    /// <summary>
    /// True when some other Line instance in linesToDraw covers the same segment in either
    /// direction; the sample itself is skipped by reference.
    /// </summary>
    bool weHaveThisLine(Line sample)
    {
        bool result = false;

        foreach (Line l in linesToDraw)
        {
            if (l == sample)
                continue;
            result = result || l.isEqual(sample);
        }

        return result;
    }

    /// <summary>
    /// Sorts segments by orientation: the first horizontal one becomes top and the last other
    /// horizontal one becomes bottom, and verticals fill left and right the same way. Each pair is
    /// then ordered by coordinate.
    /// </summary>
    bool weHaveASquareDrawn()
    {
        if (linesToDraw.Count < 4)
        {
            return false;
        }

        Line top = null, bottom = null, left = null, right = null;
        for (int i = 0; i < linesToDraw.Count; i++)
        {
            if (linesToDraw[i].iAmHorizontal())
            {
                if (top == null)
                {
                    top = linesToDraw[i];
                }
                else
                {
                    bottom = linesToDraw[i];
                }
            }
            else
            {
                if (left == null)
                {
                    left = linesToDraw[i];
                }
                else
                {
                    right = linesToDraw[i];
                }
            }
        }

        if (top == null || bottom == null || left == null || right == null)
        {
            return false;
        }

        if (top.end.y < bottom.end.y)
        {
            var temp = top;
            top = bottom;
            bottom = temp;
        }
        if (left.end.x > right.end.x)
        {
            var temp = left;
            left = right;
            right = temp;
        }
        // Two parallel sides that share an end point lie on one line rather than facing each
        // other, so such a set is not a square.
        if (approximatelyEquals(left.start, right.end) 
            || approximatelyEquals(left.start, right.start)
            || approximatelyEquals(left.end, right.end)
            || approximatelyEquals(left.start, right.start))
        {
            return false;
        }
        if (approximatelyEquals(top.start, bottom.start)
            || approximatelyEquals(top.end, bottom.end)
            || approximatelyEquals(top.start, bottom.end)
            || approximatelyEquals(top.end, bottom.start))
        {
            return false;
        }
        // The four sides must link corner to corner in a closed loop.
        return left.isAngledLines(top) && top.isAngledLines(right) &&
               right.isAngledLines(bottom) && bottom.isAngledLines(left);
    }

    /// <summary>
    /// True when the segment's end lies outside the 3x3 board's renderer bounds; drawLines skips
    /// such segments.
    /// </summary>
    bool lineNotInSquare(Line line)
    {
        return !board3x3.renderer.bounds.Contains(line.end);
    }

    /// <summary>
    /// Axis-aligned square given by its top-left corner and side length, with y decreasing downward
    /// from that corner.
    /// </summary>
    class Square
    {
        public Vector3 leftUp, rightBottom;
        private float eps = 1f;

        public Square(Vector3 leftUpPoint, float side)
        {
            this.leftUp = leftUpPoint;
            this.rightBottom = new Vector3(leftUp.x + side, leftUp.y - side);
        }

        /// <summary>
        /// Matches when both corners lie within one world unit, which absorbs small differences in
        /// snapping.
        /// </summary>
        public bool Equals(Square other)
        {
            return Vector3.Distance(leftUp, other.leftUp) < eps && 
                   Vector3.Distance(rightBottom, other.rightBottom) < eps;
        }

        /// <summary>
        /// Outlines the square in green as four sides in order around the loop. It has to run
        /// between GL.Begin and GL.End, which OnPostRender provides.
        /// </summary>
        public void Draw()
        {
            GL.Color(Color.green);
            Vector3 ld = leftUp;
            Vector3 lu = new Vector3(leftUp.x, rightBottom.y, leftUp.z);
            Vector3 rd = new Vector3(rightBottom.x, leftUp.y, leftUp.z);
            Vector3 ru = new Vector3(rightBottom.x, rightBottom.y, leftUp.z);
            drawLine(ld, lu);
            drawLine(lu, ru);
            drawLine(ru, rd);
            drawLine(rd, ld);
        }

        private void drawLine(Vector3 start, Vector3 end)
        {
            Line temp = new Line();
            temp.start = start;
            temp.end = end;
            theme5_cut4_squares.drawLine(temp);
        }
    }
    
    /// <summary>
    /// Straight segment between two world points, with its own alpha used for drawing and fading.
    /// </summary>
    public class Line
    {
        public Vector3 start, end;
        public float alpha;

        public Line()
        {
            start = end = Vector3.zero;
            alpha = 1;
        }

        /// <summary>
        /// Horizontal means equal y and different x. A zero-length segment is not horizontal, so
        /// weHaveASquareDrawn sorts it with the verticals.
        /// </summary>
        public bool iAmHorizontal()
        {
            return Mathf.Approximately(start.y, end.y) && !Mathf.Approximately(start.x, end.x);
        }

        public bool isEqual(Line other)
        {
            return (approximatelyEquals(start, other.start) && approximatelyEquals(end, other.end)) ||
                   (approximatelyEquals(start, other.end) && approximatelyEquals(end, other.start));
        }

        /// <summary>
        /// True when the two segments share any end point and are not the same segment; the angle
        /// between them is not tested here.
        /// </summary>
        public bool isAngledLines(Line other)
        {
            return (approximatelyEquals(other.end, end) || approximatelyEquals(other.start, end) ||
                    approximatelyEquals(other.end, start) || approximatelyEquals(other.start, start)) &&
                   !isEqual(other);
        }
    }

    /// <summary>
    /// Draws a thick line as ten one-pixel GL lines offset from -5 to 4 pixels across the line.
    /// Each one is extended 4 pixels beyond both ends, so corners overlap. The offsets are applied
    /// in screen space, which keeps the thickness constant in pixels, and the result is placed just
    /// in front of the camera. The caller sets the colour and must be inside GL.Begin(GL.LINES).
    /// </summary>
    static void drawLine(Line line)
    {
        var horizontal = line.iAmHorizontal();
        
        for (int i = -5; i < 5; ++i)
        {
            Vector3 start = new Vector3(line.start.x, line.start.y, Camera.main.transform.position.z - 1);
            Vector3 end = new Vector3(line.end.x, line.end.y, Camera.main.transform.position.z - 1);
            start = Camera.main.WorldToScreenPoint(start);
            end = Camera.main.WorldToScreenPoint(end);
            if (horizontal)
            {
                start.y += i;
                end.y += i;
                if (start.x < end.x)
                {
                    start.x -= 4;
                    end.x += 4;
                }
                else
                {
                    start.x += 4;
                    end.x -= 4;
                }
            }
            else
            {
                start.x += i;
                end.x += i;
                if (start.y < end.y)
                {
                    start.y -= 4;
                    end.y += 4;
                }
                else
                {
                    start.y += 4;
                    end.y -= 4;
                }
            }
            start = Camera.main.ScreenToWorldPoint(start);
            end = Camera.main.ScreenToWorldPoint(end);

            end.z = start.z = Camera.main.transform.position.z + 1;

            GL.Vertex(start);
            GL.Vertex(end);
        }
    }

    /// <summary>
    /// Draws each segment in the base colour with that segment's alpha. It skips segments whose
    /// ends are both at the origin and segments whose end lies outside the board.
    /// </summary>
    void drawLines(List<Line> lines, Color baseColor)
    {
        if (lines.Count == 0)
        {
            return;
        }

        foreach(Line l in lines)
        {
            GL.Color(new Color(baseColor.r, baseColor.g, baseColor.b, l.alpha));
            if (l.start == Vector3.zero && l.end == Vector3.zero)
            {
                continue;
            }
            if (lineNotInSquare(l))
            {
                continue;
            }

            drawLine(l);
        }
    }

    /// <summary>
    /// Runs after the camera renders: saved lines go in grey, then the outline in progress in
    /// yellow on top. A hinted square is outlined for about two seconds, timed by frames rendered
    /// here.
    /// </summary>
    void OnPostRender()
    {
        lineMaterial.SetPass(0);
        GL.Begin(GL.LINES);
        drawLines(remainLines, Color.grey);
        drawLines(linesToDraw, Color.yellow);

        if (hintedSquare != null)
        {
            hintedSquare.Draw();
            timer_hint += Time.deltaTime;
            if (timer_hint > 2f)
            {
                timer_hint = 0f;
                hintedSquare = null;
            }
        }
        GL.End();
    }
}
