/*
 * Runs the chessboard lesson on the map. It fades from the walking scene to the map and shows
 * sample ranks, files and diagonals as cell prefabs over the board. It then asks the player to
 * type how many ranks, and then how many files, there are. Update drives a state_processor: Start
 * adds the fixed states, and the helper methods insert extra sub-states while running, so several
 * blocks match by name prefix. Spawned cells go into currentCells and are destroyed before each
 * new picture. A hint or the correct answer of 8 leads into a line-by-line count, and the final
 * fade_out hands over to theme13_cut_activities_28_29.
 */
using UnityEngine;
using System.Collections.Generic;

public class theme13_cut2_map : MonoBehaviour
{
    public GameObject backgroundPlane;

    public GameObject walkingScene;

    public GameObject mapScene;
    public GameObject boardObject;

    public GameObject blackCell;
    public GameObject whiteCell;

    public GameObject textObject;

    public GameObject squareAnswerBlock;

    public GameObject eightObject;

    public AbstractHint hint;

    // in seconds
    public float zoomFinal;
    public float zoomDuration;
    public float waitDuration;

    native_input_utils inputUtil;

    /// <summary>
    /// makeHint sets doHint, and it is cleared when the hint count returns to the input state;
    /// while it is set, the count runs through eight numbered lines.
    /// </summary>
    bool doHint;

    /// <summary>
    /// Index into allStatesInserted: 0 while working on ranks, set to 1 once ranks are finished.
    /// </summary>
    int flagsCounter = 0;

    /// <summary>
    /// finalHint and finalState are set on the first pass of a generic_show state and decide what
    /// the later frames of that state wait for.
    /// </summary>
    bool finalHint;
    bool finalState;

    /// <summary>
    /// Every cell the lesson instantiates goes here, so the next step can destroy them all at once.
    /// </summary>
    List<GameObject> currentCells = new List<GameObject>();

    string debugStateName;

    state_processor states = new state_processor();

    /// <summary>
    /// One flag per topic, ranks then files, recording whether that topic's chain of generic_show
    /// states has already been inserted.
    /// </summary>
    bool[] allStatesInserted = new bool[2];

    /// <summary>
    /// Zero-based index of the next rank or file the count draws.
    /// </summary>
    int currentLineToShow;

    void play(string resource)
    {
        GetComponent<visual_manager>().play(resource);
    }
    float length(string resource)
    {
        return GetComponent<visual_manager>().length(resource);
    }
    void Start()
    {
        // number_pad is added already disabled, at half scale and coloured blue.
        number_pad padding = gameObject.AddComponent<number_pad>();
        padding.scaling = new Vector3(0.5f, 0.5f, 1);
        padding.color = Color.blue;
        padding.enabled = false;

        // The map fades in and the walking scene fades out over the same zoomDuration; the walking
        // scene's fade has doDestroy set.
        appear_object appearMap = mapScene.AddComponent<appear_object>();
        appearMap.duration = zoomDuration;
        appearMap.shaderColorToFade = "_Color";
        appearMap.enabled = true;

        disappear_object disappearWalk = walkingScene.AddComponent<disappear_object>();
        disappearWalk.duration = zoomDuration;
        disappearWalk.shaderColorToFade = "_Color";
        disappearWalk.doDestroy = true;
        disappearWalk.enabled = true;

        // Fixed order of the lesson; sub-states such as show_ranks_next_example and
        // generic_show_ranks_1 are inserted while it runs.
        states.addState("alpha");
        states.addState("show_ranks");
        states.addState("show_files");
        states.addState("show_diagonals");

        states.addState("fade_out_0");
        states.addState("fade_in_0");
        states.addState("remember_ranks");
        states.addState("input_ranks");
        states.addState("remember_files");
        states.addState("input_files");
        states.addState("fade_out");

        

    }

    void setText(string text)
    {
    }

    /// <summary>
    /// Centre of column i is the board's left edge plus i + 0.5 cell widths. For a board centred at
    /// x = 0, 8 units wide, with 1-unit cells, column 0 sits at -3.5 and column 7 at 3.5.
    /// </summary>
    float getCellX(int i)
    {
        return boardObject.transform.position.x - boardObject.renderer.bounds.size.x * 0.5f + (i + 0.5f) * blackCell.renderer.bounds.size.x;
    }
    /// <summary>
    /// Same rule for rows, counted up from the board's bottom edge.
    /// </summary>
    float getCellY(int j)
    {
        return boardObject.transform.position.y - boardObject.renderer.bounds.size.y * 0.5f + (j + 0.5f) * blackCell.renderer.bounds.size.y;
    }

    public void makeHint()
    {
        // Repeat calls while a hint is pending do nothing, so lets_count_together is not
        // restarted.
        if (doHint)
        {
            return;
        }
        doHint = true;

        play("lets_count_together");
    }

    void Update()
    {
        states.updateTime(Time.deltaTime);
        if (states.noStates())
        {
            GetComponent<theme13_cut_activities_28_29>().enabled = true;
            enabled = false;
            return;
        }



        // fade_out is checked first and returns, so nothing else runs in its frames. It clears the
        // remaining cells and UI, then restarts the board's fade-out by calling its Start before
        // enabling it.
        if (states.stateName() == "fade_out")
        {
            if (states.firstPass())
            {
                foreach (GameObject obj in currentCells)
                {
                    Destroy(obj);
                }
                setText(string.Empty);
                currentCells.Clear();
                eightObject.SetActive(false);
                squareAnswerBlock.SetActive(false);
                boardObject.GetComponent<disappear_object>().Start();
                boardObject.GetComponent<disappear_object>().enabled = true;

            }
            states.checkStateTime(boardObject.GetComponent<disappear_object>().duration);
            return;
        }


        if (states.stateName() == "alpha")
        {
            if (states.firstPass())
            {
                Bounds bounds = parallaxer.getObjectBounds(backgroundPlane);
                Camera.main.orthographicSize = camera_utils.getCameraOrthographicSizeByWidth(bounds.size.x);
                mapScene.SetActive(true);

                // After the camera is sized to the background width, the map is placed so its
                // bottom edge meets the bottom of the view.
                mapScene.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y - Camera.main.orthographicSize + bounds.size.y * 0.5f);
            }
            // Passes whether the map's appear_object has turned itself off, which marks the end of
            // the fade-in.
            states.nextState(!mapScene.GetComponent<appear_object>().enabled);
        }
        // StartsWith lets each helper also see its own inserted sub-states, such as
        // show_ranks_next_example.
        if (states.stateName().StartsWith("show_ranks"))
        {
            showRanks();
        }
        if (states.stateName().StartsWith("show_files"))
        {
            showFiles();
        }
        if (states.stateName().StartsWith("show_diagonals"))
        {
            showDiagonals();
        }
        // The board fades out and then back in, each step lasting its component's duration and
        // returning early.
        if (states.stateName() == "fade_out_0")
        {
            if (states.firstPass())
            {
                boardObject.GetComponent<disappear_object>().enabled = true;
            }
            states.checkStateTime(boardObject.GetComponent<disappear_object>().duration);
            return;
        }

        if (states.stateName() == "fade_in_0")
        {
            if (states.firstPass())
            {
                boardObject.GetComponent<appear_object>().enabled = true;
            }
            states.checkStateTime(boardObject.GetComponent<appear_object>().duration);
            return;
        }




        debugStateName = states.stateName();

        // Ranks are handled before files, so a moveTo("remember_files") in the ranks call is
        // picked up by the files call in the same frame.
        processRememberFileAndRanks("ranks", "Well done, there are 8 ranks!");
        processRememberFileAndRanks("files", "Magnificent. There are 8 files");
    }

    /// <summary>
    /// Handles one topic's question cycle. remember_X explains it and remember_X_show draws an
    /// example line. input_X waits for the answer, and the generic_show_X_n states count the lines
    /// one by one. what is "ranks" or "files" and is built into every state and clip name.
    /// </summary>
    void processRememberFileAndRanks(string what, string finalText)
    {

        if (states.stateName() == "remember_" + what)
        {
            if (states.firstPass())
            {
                eightObject.SetActive(false);
                foreach (GameObject obj in currentCells)
                {
                    Destroy(obj);
                }
                currentCells.Clear();
                setText("Can you count how many " + what + "?");
                play("count_" + what);

                // The inserted example step is meant to follow directly after remember_X.
                states.insertState("remember_" + what + "_show");
            }
            states.checkStateTime(length("count_" + what));
        }

        if (states.stateName() == "remember_" + what + "_show")
        {
            if (states.firstPass())
            {
                if (what == "ranks")
                {
                    setText("Rank is a line like this.");
                    play("remember_ranks");

                    // The example rank is row 6, starting with a black cell; the example file
                    // below is column 1, starting with white.
                    for (int i = 0; i < 8; i++)
                    {
                        Vector3 place = new Vector3(getCellX(i), getCellY(6), boardObject.transform.position.z);
                        currentCells.Add(Object.Instantiate(i % 2 == 0 ? blackCell : whiteCell, place, Quaternion.identity) as GameObject);
                    }
                }

                else if (what == "files")
                {
                    setText("File is a line like this.");
                    play("remember_files");

                    for (int i = 0; i < 8; i++)
                    {

                        Vector3 place = new Vector3(getCellX(1), getCellY(i), boardObject.transform.position.z);
                        currentCells.Add(Object.Instantiate(i % 2 == 0 ? whiteCell : blackCell, place, Quaternion.identity) as GameObject);
                    }
                }
            }
            if (states.stateTime() > length("remember_" + what))
            {
                foreach (GameObject obj in currentCells)
                {
                    Destroy(obj);
                }
                currentCells.Clear();
                states.nextState();
            }
        }

        if (states.stateName() == "input_" + what)
        {
            if (states.firstPass())
            {
                hint_system.SetHints(new AbstractHint[] {hint});

                squareAnswerBlock.SetActive(true);
                setText("Please input correct answer.");
                // Reads the typed answer through this object's native_keyboard, using the answer
                // block's collider.
                inputUtil = new native_input_utils(GetComponent<native_keyboard>(), squareAnswerBlock.collider2D, 1);

                // Only visits before this topic's count has finished insert generic_show_X_1; the
                // flag is set when a count reaches its end.
                if (!allStatesInserted[flagsCounter])
                {
                    states.insertState("generic_show_" + what + "_1"); // show one rank or file
                }
            }

            // When a hint was requested, the state waits for lets_count_together to finish and
            // then moves into the count instead of reading input.
            if (doHint)
            {
                if (GetComponent<visual_manager>().isPlaying("lets_count_together"))
                {
                    return;
                }

                states.nextState();
                return;
            }


            if (inputUtil.inputActive(false))
            {
                if (inputUtil.checkEnteredNumber(8))
                {
                    eightObject.SetActive(true);
                    currentLineToShow = 0;

                    states.nextState();
                    hint_system.ClearHints();
                }
                else if (inputUtil.checkMistakeAndClear())
                {

                    setText("Try again");
                    play("try_again");
                    // A wrong answer restarts input_X, so its first-pass setup runs again.
                    states.moveTo(states.stateName());
                }

            }
        }


        // StartsWith matches every generic_show_X_n state of this topic. The n in the name only
        // keeps inserted states distinct; the line drawn comes from currentLineToShow.
        if (states.stateName().StartsWith("generic_show_" + what))
        {
            if (states.firstPass())
            {
                foreach (GameObject obj in currentCells)
                {
                    Destroy(obj);
                }
                currentCells.Clear();

                setText((currentLineToShow + 1).ToString());

                GameObject black = currentLineToShow % 2 == 0 ? whiteCell : blackCell;
                GameObject white = currentLineToShow % 2 == 0 ? blackCell : whiteCell;

                // Index 8 is only reached after a hint count, and then nothing is drawn.
                if (currentLineToShow < 8)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        Vector3 place = Vector3.zero;
                        GameObject cell = i % 2 != 0 ? black : white;
                        if (what == "ranks")
                        {
                            place = new Vector3(getCellX(i), getCellY(currentLineToShow), boardObject.transform.position.z);
                        }
                        else if (what == "files")
                        {
                            place = new Vector3(getCellX(currentLineToShow), getCellY(i), boardObject.transform.position.z);
                        }

                        currentCells.Add(Object.Instantiate(cell, place, Quaternion.identity) as GameObject);
                    }
                }


                finalHint = false;
                finalState = false;
                if (currentLineToShow < (doHint ? 8 : 7))
                {
                    play((currentLineToShow + 1).ToString());
                    currentLineToShow++;
                    if (!allStatesInserted[flagsCounter])
                    {
                        states.insertState("generic_show_" + what + "_" + (currentLineToShow + 1));
                    }
                }

                else if (!doHint)
                {
                    setText(finalText);
                    play("well_" + what);

                    if (what == "ranks")
                    {
                        rewards_system.GetInstance().Reward(reward_enum.Game_27_1);
                    }
                    else
                    {
                        rewards_system.GetInstance().Reward(reward_enum.Game_27_2);
                    }

                    // Resets the count for the next topic and moves flagsCounter on to files.
                    currentLineToShow = 0;

                    allStatesInserted[flagsCounter] = true;

                    flagsCounter = 1;

                    finalState = true;
                }
                else if (doHint)
                {
                    allStatesInserted[flagsCounter] = true;
                    currentLineToShow = 0;

                    finalHint = true;
                }
            }

            // After a hint count the player waits waitDuration, then returns to the input state
            // with doHint cleared, ready to answer.
            if (finalHint)
            {
                if (states.stateTime() > waitDuration)
                {
                    states.moveTo("input_" + what);

                    doHint = false;
                }
                return;
            }

            // After the well-done clip, ranks lead to remember_files and files lead to the closing
            // fade_out.
            if (finalState)
            {
                if (states.stateTime() > length("well_" + what))
                {
                    if (what == "ranks")
                    {
                        states.moveTo("remember_files");
                    }
                    else
                    {
                        states.moveTo("fade_out");
                    }
                }
                return;
            }

            // Ordinary count steps each last waitDuration.
            states.checkStateTime(waitDuration);
        }
    }

    /// <summary>
    /// Two example ranks: row 5 starting white, then row 2 starting black. The first row stays on
    /// screen during the second example, and both are destroyed when say_rank ends.
    /// </summary>
    void showRanks()
    {
        if (states.stateName() == "show_ranks")
        {
            if (states.firstPass())
            {
                setText("Horizontal lines called RANKS.");
                play("read_map");

                for (int i = 0; i < 8; i++)
                {

                    Vector3 place = new Vector3(getCellX(i), getCellY(5), boardObject.transform.position.z);
                    currentCells.Add(Object.Instantiate(i % 2 != 0 ? blackCell : whiteCell, place, Quaternion.identity) as GameObject);
                }
            }
            else
            {
                // The clip check runs only from the second frame on, after read_map was started on
                // the first pass.
                if (!GetComponent<visual_manager>().isPlaying("read_map"))
                {
                    // Inserting and then advancing makes the example the next state.
                    states.insertState("show_ranks_next_example");
                    states.nextState();
                }
            }
        }

        if (states.stateName() == "show_ranks_next_example")
        {
            if (states.firstPass())
            {
                setText("There is another example.");
                play("say_rank");

                for (int i = 0; i < 8; i++)
                {

                    Vector3 place = new Vector3(getCellX(i), getCellY(2), boardObject.transform.position.z);
                    currentCells.Add(Object.Instantiate(i % 2 != 0 ? whiteCell : blackCell, place, Quaternion.identity) as GameObject);
                }
            }
            else
            {
                if (!GetComponent<visual_manager>().isPlaying("say_rank"))
                {
                    foreach (GameObject obj in currentCells)
                    {
                        Destroy(obj);
                    }
                    currentCells.Clear();
                    states.nextState();
                }
            }
        }
    }

    /// <summary>
    /// Same pattern for files: column 1 starting white, then column 6 starting black, both cleared
    /// after say_file.
    /// </summary>
    void showFiles()
    {
        if (states.stateName() == "show_files")
        {
            if (states.firstPass())
            {
                setText("If the road goes vertically we call it FILE.");
                play("call_file");

                for (int i = 0; i < 8; i++)
                {
                    Vector3 place = new Vector3(getCellX(1), getCellY(i), boardObject.transform.position.z);
                    currentCells.Add(Object.Instantiate(i % 2 == 0 ? whiteCell : blackCell, place, Quaternion.identity) as GameObject);
                }
            }
            else
            {
                if (!GetComponent<visual_manager>().isPlaying("call_file"))
                {
                    states.insertState("show_files_next_example");
                    states.nextState();
                }
            }
        }

        if (states.stateName() == "show_files_next_example")
        {
            if (states.firstPass())
            {
                setText("Can you say that? FILE. FILE. Perfect!");
                play("say_file");

                for (int i = 0; i < 8; i++)
                {

                    Vector3 place = new Vector3(getCellX(6), getCellY(i), boardObject.transform.position.z);
                    currentCells.Add(Object.Instantiate(i % 2 == 0 ? blackCell : whiteCell, place, Quaternion.identity) as GameObject);
                }
            }
            else
            {
                if (!GetComponent<visual_manager>().isPlaying("say_file"))
                {
                    foreach (GameObject obj in currentCells)
                    {
                        Destroy(obj);
                    }
                    currentCells.Clear();
                    states.nextState();
                }
            }
        }
    }

    /// <summary>
    /// Lays endI - startI + 1 cells, one per column from startI, each one row above the last from
    /// startJ, or one row below when down is set; (0, 2, 5, 7) gives six cells from (0,2) to (5,7).
    /// </summary>
    void createOneDiagonal(bool black, int startI, int startJ, int endI, int endJ, bool down = false)
    {
        for (int i = 0; i < endI - startI + 1; i++)
        {
            Vector3 place = new Vector3(getCellX(i + startI), getCellY(down ? startJ - i : i + startJ), boardObject.transform.position.z);
            currentCells.Add(Object.Instantiate(black ? blackCell : whiteCell, place, Quaternion.identity) as GameObject);
        }
    }


    /// <summary>
    /// Shows four diagonals in two pairs: a rising black and a rising white line together, then a
    /// falling black and a falling white line, each pair cleared before the next. Each step inserts
    /// the following one on its first pass.
    /// </summary>
    void showDiagonals()
    {
        if (states.stateName() == "show_diagonals")
        {
            if (states.firstPass())
            {
                setText("If the road goes at angle like this...");
                play("road_angle");
                createOneDiagonal(true, 0, 2, 5, 7);
                states.insertState("show_diagonals_next_example_one");
            }
            // The second rising diagonal appears halfway through road_angle.
            states.checkStateTime(length("road_angle") * 0.5f);
        }

        if (states.stateName() == "show_diagonals_next_example_one")
        {
            if (states.firstPass())
            {
                // Five white cells rising from (3,0) to (7,4), shown beside the first diagonal.
                createOneDiagonal(false, 3, 0, 7, 4);
            }
            // This step waits on isPlaying with null rather than a named clip before clearing the
            // rising pair.
            if (!GetComponent<visual_manager>().isPlaying(null))
            {
                foreach (GameObject obj in currentCells)
                {
                    Destroy(obj);
                }
                currentCells.Clear();
                states.insertState("show_diagonals_next_example_two");
                states.nextState();
            }
        }

        if (states.stateName() == "show_diagonals_next_example_two")
        {
            if (states.firstPass())
            {
                setText("...or this...");
                // Five black cells falling from (0,4) to (4,0).
                createOneDiagonal(true, 0, 4, 4, 0, true);
                states.insertState("show_diagonals_next_example_three");

                play("or_this");
            }
            states.checkStateTime(length("or_this"));
        }

        if (states.stateName() == "show_diagonals_next_example_three")
        {
            if (states.firstPass())
            {
                setText("We call it DIAGONAL. DIAGONAL.");
                play("say_diagonal");
                // A falling white diagonal of six cells from (2,7) to (7,2), shown beside the
                // black one.
                createOneDiagonal(false, 2, 7, 7, 2, true);
            }
            else
            {
                if (!GetComponent<visual_manager>().isPlaying("say_diagonal"))
                {
                    setText(string.Empty);
                    foreach (GameObject obj in currentCells)
                    {
                        Destroy(obj);
                    }
                    currentCells.Clear();
                    // Ends the diagonal examples; the board fade-out and fade-in states follow.
                    states.nextState();
                }
            }
        }
    }

}
