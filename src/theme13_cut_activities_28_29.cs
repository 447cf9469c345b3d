/*
 * Runs a chessboard lesson as a state machine that advances frame by frame. Start queues a fixed
 * list of named states in a state_processor, and Update checks the current state name each frame:
 * it does first-pass setup, then waits on clip playback, state time or a tap before it advances.
 * Later steps are chained at run time, with states inserting the ones that follow them, through
 * rank and file touch drills and an optional file round. An optional bonus round then has the
 * player type the count of white, black and all diagonals. Board cells, typed digit sprites and
 * the red line are placed from the board and cell renderer bounds, and once the processor holds no
 * states Update enables theme13_cut_and_activity30 and turns itself off.
 */
using UnityEngine;
using System.Collections.Generic;

public class theme13_cut_activities_28_29 : MonoBehaviour {
	//game object filled with the prefab in unity
	public GameObject mapScene;
	public GameObject boardObject;
    public GameObject blackCell;
    public GameObject whiteCell;
    public GameObject textObject;
	/// <summary>
	/// A single line object reused for every rank and file highlight; show_1_rank and line_1_rank
	/// each add 90 degrees to its rotation, and show_A_file and line_A_file reset it to identity.
	/// </summary>
	public GameObject redLine;
    public GameObject yesObject;
    public GameObject noObject;
    /// <summary>
    /// Shown while an answer is typed; its 2D collider is handed to native_input_utils and the
    /// typed digit sprites are placed relative to its position.
    /// </summary>
    public GameObject answerBlock;
    /// <summary>
    /// Fades in during count_all_diagonals and is hidden again in wait_all or by the bonus-round
    /// skip.
    /// </summary>
    public GameObject sumObject;
    public GameObject skipButton;
    /// <summary>
    /// Indexed by rank, with 0 for the first rank and 7 for the eighth; the rank states highlight
    /// entries 0, 3 and 7 on both sides of the board.
    /// </summary>
    public GameObject[] leftNumbers;
    public GameObject[] rightNumbers;
    /// <summary>
    /// Indexed by file, with 0 for the a-file; the file states highlight entries 0, 3 and 7 above
    /// and below the board.
    /// </summary>
    public GameObject[] upLetters;
    public GameObject[] downLetters;
    /// <summary>
    /// Scale set on each digit sprite copied from numberPad.pads when the player types an answer.
    /// </summary>
    public Vector3 enterNumberScale;
    /// <summary>
    /// Pause in seconds used by greet_player, white_diagonal_third, the fourth example states and
    /// the wait states, sometimes added to a clip length.
    /// </summary>
    public float waitDuration;
    /// <summary>
    /// Needs at least three entries: touch_1_rank, touch_4_rank and touch_8_rank take entries 0, 1
    /// and 2 in turn through current_hint.
    /// </summary>
    public List<AbstractHint> rankHints;
    /// <summary>
    /// Also needs three entries; touch_A_file resets current_hint to 0 before the a, d and h file
    /// states take them in order.
    /// </summary>
    public List<AbstractHint> fileHints;
    /// <summary>
    /// Shared cursor into rankHints and then fileHints; it starts at 0 and is post-incremented each
    /// time a touch state sets its hint.
    /// </summary>
    private int current_hint;


  /// <summary>
  /// One hint for each answer state: input_white_diagonals, input_black_diagonals and
  /// count_all_diagonals each hand theirs to hint_system on first pass.
  /// </summary>
  public AbstractHint countWhiteHint;
  public AbstractHint countBlackHint;
  public AbstractHint countAllHint;

	/// <summary>
	/// Colors put on the file letters and rank digits while the line is shown; the original color
	/// is saved just before highlighting and put back when the line hides.
	/// </summary>
	[UnityEngine.SerializeField] private Color highlightedSymbolsColor;
	[UnityEngine.SerializeField] private Color highlightedDigitsColor;
    private Color originSymbolsColor = Color.white;
    private Color originDigitsColor = Color.white;

    /// <summary>
    /// Seconds that the red line and the highlighted labels stay up in each line_ state before the
    /// next step.
    /// </summary>
    const float highlite_time = 0.5f;

private number_pad  numberPad;
/// <summary>
/// Cells spawned by createOneDiagonal; clearCells destroys them all and empties the list.
/// </summary>
private List<GameObject> currentCells = new List<GameObject>();
private visual_manager visualManager;
    /// <summary>
    /// Replaced by a new processor on the bonus-round skip and at the end of wait_all, so the field
    /// must be read again after those points rather than cached.
    /// </summary>
    private state_processor states = new state_processor();
    /// <summary>
    /// True while the skip button belongs to the file round, false once the bonus round starts; the
    /// skip handler chooses its cleanup path from it.
    /// </summary>
    private bool breakFirstBonus = true;

    private native_input_utils inputUtil;
    /// <summary>
    /// -1 means no digit has been accepted yet. After the first digit it holds that digit, and
    /// after the second it holds the two-digit value: 1 then 3 gives 1 * 10 + 3 = 13.
    /// </summary>
    private int enteredNumber = -1;
    /// <summary>
    /// Digit sprites now on screen, at most two per answer; the reset paths destroy them and clear
    /// the list.
    /// </summary>
    private List<GameObject> entered = new List<GameObject>();
    /// <summary>
    /// Runs from 1 to 13 while the diagonals are walked one by one; reaching 14 ends the walk.
    /// </summary>
    private int currentDiagonalIndex;

    /// <summary>
    /// Set when a count hint starts the walk-through; when the walk ends it sends the player back
    /// to the same answer state instead of onward, and is then cleared.
    /// </summary>
    private bool doing_count_hint = false;
    /// <summary>
    /// Keeps wait_white or wait_black from being inserted twice, whichever of the hint or the right
    /// answer inserts it first.
    /// </summary>
    private bool wait_white_inserted = false;
    private bool wait_black_inserted = false;
    
    /// <summary>
    /// State time at which the first digit appeared; the answer states reset when more than 7
    /// seconds pass with only that digit shown.
    /// </summary>
    private float lastTime;

    private string debug_statename = "";

	/// <summary>
	/// Plays a clip by name through visual_manager; every spoken prompt and feedback line goes
	/// through here.
	/// </summary>
	void play(string resource) {
		visualManager.play(resource,0, float.MaxValue);
	}

	/// <summary>
	/// Clip length read from visual_manager; used with checkStateTime so a state lasts as long as
	/// its clip, or half of it in about_files.
	/// </summary>
	float length(string resource) {
		return visualManager.length(resource);
	}
	
	void setText(string text) {
	}
	
	/// <summary>
	/// Gets the cell x.
	/// Actually gets a middle vertical line of the cell, it places simplier to calulate
	/// </summary>
	/// <returns>The cell x.</returns>
	/// <param name="i">The index.</param>
	float getCellX(int i) {
		// Board left edge plus (i + 0.5) cell widths. For a board centred at x = 0 that is 8 units
		// wide with 1-unit cells, i = 0 gives -4 + 0.5 = -3.5 and i = 7 gives 3.5. The width of
		// blackCell is used for every cell, white ones included.
		return boardObject.transform.position.x - boardObject.renderer.bounds.size.x*0.5f+(i+0.5f)*blackCell.renderer.bounds.size.x;
	}

	/// <summary>
	/// Gets the cell y.
	/// Actually gets a middle horizontal line of the cell, it places simplier to calulate
	/// </summary>
	/// <returns>The cell y.</returns>
	/// <param name="j">The index.</param>
	float getCellY(int j) {
		// Same scheme measured from the bottom edge, so j = 0 is the lowest row: with the board at
		// y = 0, 8 units tall with 1-unit cells, j = 0 gives -3.5 and j = 7 gives 3.5.
		return boardObject.transform.position.y-boardObject.renderer.bounds.size.y*0.5f+(j+0.5f)*blackCell.renderer.bounds.size.y;
	}

    /// <summary>
    /// Creates one diagonal.
    /// </summary>
    /// <param name="black">If set to <c>true</c> creates black cells, 
    /// otherwise - white cells </param>
    /// <param name="startI">Start i of the diagonal</param>
    /// <param name="startJ">Start j of the diagonal</param>
    /// <param name="endI">End i of the diagonal</param>
    /// <param name="endJ">End j of the diagonal</param>
    /// <param name="down">If set to <c>true</c>  the diagonal goes to the right and down,
    /// else - to the right and up </param>
    void createOneDiagonal(bool black, int startI, int startJ, int endI, int endJ, bool down = false)
    {
		// Places endI - startI + 1 cells at column startI + k and row startJ + k (up-right) or
		// startJ - k (down-right). For example, (false, 0, 3, 3, 0, true) gives cells (0,3),
		// (1,2), (2,1) and (3,0). Column plus row stays the same along a down-right line and row
		// minus column along an up-right one. Every white diagonal drawn in this class starts on
		// an odd column plus row and every black one on an even sum.
		for (int k = 0; k <endI-startI+1; k++) {
	          Vector3 position = new Vector3(
	                             getCellX(k+startI),
								down?getCellY(startJ - k):getCellY(k+startJ),
	                             boardObject.transform.position.z);

	          // Each instance is kept in currentCells so that clearCells can remove it before the
	          // next diagonal is drawn.
	          currentCells.Add(Instantiate(black ? blackCell : whiteCell, position, Quaternion.identity) as GameObject);
			}
	}

    /// <summary>
    /// Clears the cells.
    /// </summary>
	void clearCells() {
		// Destroy takes effect at the end of the frame, but Clear empties the list at once, so a
		// diagonal created later in the same frame starts from an empty list.
		foreach (var v in currentCells)
			Destroy(v);
		currentCells.Clear();
	}

	// Use this for initialization
	void Start () {
        // Reuses an existing number_pad or adds one; its pads supply the digit sprites copied when
        // the player types.
        numberPad = GetComponent<number_pad>();
        if (numberPad == null)
        {
            numberPad = gameObject.AddComponent<number_pad>();
        }
        numberPad.preparePads(false);
		// Read once here and used by most clip queries in Update, so a visual_manager must sit on
		// the same object.
		visualManager = GetComponent<visual_manager>();

        // These thirteen states are the ones queued up front; reward_phase_2, the file round, the
        // bonus round and the diagonal states are inserted as the run goes, by earlier states,
        // button choices or the count hints.
        states.addState("fade_in");
        states.addState("greet_player");
        states.addState("show_1_rank");
        states.addState("about_files");
        states.addState("show_A_file");
		states.addState("touch_1_rank");
		states.addState("line_1_rank");
        states.addState("touch_4_rank");
        states.addState("line_4_rank");
        states.addState("touch_8_rank");
        states.addState("line_8_rank");
        states.addState("reward");
        states.addState("player_choice_files");

        // Stays hidden until the player accepts the file round.
        skipButton.SetActive(false);
	}

    /// <summary>
    /// Starts the white walk-through from a hint. doing_count_hint makes say_all_white_diagonals
    /// return to input_white_diagonals afterwards, and the flag check keeps a repeated hint from
    /// inserting wait_white a second time.
    /// </summary>
    public void count_all_white_hint()
    {
        doing_count_hint = true;
        play("hint_count_together_level1");
        if (!wait_white_inserted)
        {
            states.insertState("wait_white");
            wait_white_inserted = true;
        }
        states.moveTo("wait_white");
    }

    /// <summary>
    /// Black counterpart: it plays the same hint clip but jumps to wait_black, whose walk-through
    /// returns to input_black_diagonals.
    /// </summary>
    public void count_all_black_hint()
    {
        doing_count_hint = true;
        play("hint_count_together_level1");
        if (!wait_black_inserted)
        {
            states.insertState("wait_black");
            wait_black_inserted = true;
        }
        states.moveTo("wait_black");
    }

	// Update is called once per frame
	void Update () {
        // Time is fed before any state check, so stateTime and checkStateTime see this frame's
        // delta.
        states.updateTime(Time.deltaTime);
        // The scene ends here: once the processor is empty, control goes to
        // theme13_cut_and_activity30, the buttons are hidden, and disabling this component stops
        // further Update calls.
        if (states.noStates())
        {
            GetComponent<theme13_cut_and_activity30>().enabled = true;
            yesObject.SetActive(false);
            noObject.SetActive(false);
            skipButton.SetActive(false);
            enabled = false;
            return;
        }
        debug_statename = states.stateName();


        #region fade_in
        if (states.stateName() == "fade_in")
        {
            if (states.firstPass())
            {
                // appear_object is restarted by hand and enabled, and the state then lasts exactly
                // its duration.
                boardObject.GetComponent<appear_object>().Start();
                boardObject.GetComponent<appear_object>().enabled = true;

            }
            states.checkStateTime(boardObject.GetComponent<appear_object>().duration);
            return;
        }
        #endregion

        #region reward_part
        if (states.stateName() == "reward")
        {
            // Throughout this class, isPlaying(null) is the check for any clip still playing; the
            // rewarding step is inserted and reached only after all playback ends.
            if (!visualManager.isPlaying(null))
            {
                states.insertState("reward_phase_2");
                states.nextState(true);
            }
            return;
        }
        if (states.stateName() == "reward_phase_2")
        {
            if (states.firstPass())
            {
                // Game_28_1 is granted once on first pass; the state advances as soon as
                // rewards_system reports it is no longer rewarding.
                rewards_system.GetInstance().Reward(reward_enum.Game_28_1);
            }
            states.nextState(!rewards_system.GetInstance().IsPlayerRewardingNow());
            return;
        }
            #endregion

        #region show rank labels
        if (states.stateName() == "greet_player")
        {
            if (states.firstPass())
            {

                setText("Look! Ranks have names like you and me!");

            }
            // There is no return here, so later checks in the same frame still run;
            // checkStateTime(waitDuration) gives the greeting waitDuration seconds.
            states.checkStateTime(waitDuration);
        }

		if (states.stateName() == "show_1_rank")
        {
            if (states.firstPass())
            {
                
                setText("This rank is first rank");
                play("rank_names");

                // Rotate adds 90 degrees to the current rotation rather than setting it;
                // show_A_file resets the rotation to identity afterwards.
                redLine.SetActive(true);
                redLine.transform.Rotate(Vector3.forward, 90);
                // x = getCellX(3) plus half a cell is the horizontal centre of an 8-cell board
                // (-0.5 + 0.5 = 0 with 1-unit cells at the origin), and y is the centre of rank 0,
                // so the turned line lies along the first rank.
                redLine.transform.position =
                new Vector3(getCellX(3) + blackCell.renderer.bounds.size.x * 0.5f, 
                    getCellY(0), 
                    redLine.transform.position.z);

                // The original color is saved before highlighting so that about_files can put it
                // back.
                originDigitsColor = rightNumbers[0].GetComponent<TextMesh>().color;

                rightNumbers[0].GetComponent<TextMesh>().color = highlightedDigitsColor;
                leftNumbers[0].GetComponent<TextMesh>().color = highlightedDigitsColor;
                // Returning on the first pass means the rank_names check starts on the next frame.
                return;
            }
            states.nextState(!GetComponent<visual_manager>().isPlaying("rank_names"));
		}
        #endregion

        #region show file labels
        if (states.stateName() == "about_files")
        {
            if (states.firstPass())
            {

                setText("Files also have names");
                play("file_names");

                // The rank-1 highlight from show_1_rank is undone here, at the start of the file
                // explanation.
                redLine.SetActive(false);
                rightNumbers[0].GetComponent<TextMesh>().color = originDigitsColor;
                leftNumbers[0].GetComponent<TextMesh>().color = originDigitsColor;
                
            }
            // Advances after half of file_names' length, so show_A_file highlights the a-file
            // while that clip is still playing.
            states.checkStateTime(length("file_names") * 0.5f);
        }

        if (states.stateName() == "show_A_file")
        {
            if (states.firstPass())
            {
                
                setText("This file is called the a-file");

                // Saved in originSymbolsColor; the file-round skip also restores every letter to
                // this value.
                originSymbolsColor = upLetters[0].GetComponent<TextMesh>().color;

                upLetters[0].GetComponent<TextMesh>().color = highlightedSymbolsColor;
                downLetters[0].GetComponent<TextMesh>().color = highlightedSymbolsColor;

                redLine.SetActive(true);
                redLine.transform.rotation = Quaternion.identity;
                redLine.transform.position =
                new Vector3(getCellX(0), 
                    getCellY(3) + blackCell.renderer.bounds.size.y * 0.5f, 
                    redLine.transform.position.z);
			}

			// Waits for every clip, including the rest of file_names, before it restores the
			// colors and moves on.
			if (!visualManager.isPlaying(null)) {
            upLetters[0].GetComponent<TextMesh>().color = originSymbolsColor;
            downLetters[0].GetComponent<TextMesh>().color = originSymbolsColor;

            setText("");
            redLine.SetActive(false);
            states.nextState(true);
			}
        }
        #endregion

        #region  rank_touch_activities
        if (states.stateName() == "touch_1_rank") {
            if (states.firstPass()) {
                setText("Can you touch the 1st rank?");
                play("touch_1_rank");

                // Sets the hint at the current index and then increments it, giving rankHints[0]
                // here, [1] at the 4th rank and [2] at the 8th.
                hint_system.SetHints(new AbstractHint[] { rankHints[current_hint++] });
            }
            // processTouchRank is true only on a frame with a tap inside row 0, so the state can
            // stay here for many frames until that tap comes.
            if (processTouchRank(0)) {

                hint_system.ClearHints();

				states.nextState(true);
			}
            return;
		}


		if (states.stateName() == "line_1_rank") {
            if (states.firstPass()) {

                redLine.SetActive(true);
                // Adds another 90 degrees to the identity rotation left by show_A_file, so the
                // line again lies along a rank.
                redLine.transform.Rotate(Vector3.forward, 90);
                redLine.transform.position =
                new Vector3(getCellX(3) + blackCell.renderer.bounds.size.x * 0.5f, 
                    getCellY(0), 
                    redLine.transform.position.z);

                originDigitsColor = rightNumbers[0].GetComponent<TextMesh>().color;

                rightNumbers[0].GetComponent<TextMesh>().color = highlightedDigitsColor;
                leftNumbers[0].GetComponent<TextMesh>().color = highlightedDigitsColor;
            }
            // After highlite_time (0.5 s), the colors are restored from originDigitsColor and the
            // state advances.
            if (states.stateTime() > highlite_time) {
                redLine.SetActive(false);
                rightNumbers[0].GetComponent<TextMesh>().color = originDigitsColor;
                leftNumbers[0].GetComponent<TextMesh>().color = originDigitsColor;
				states.nextState(true);
			}
		}

		if (states.stateName() == "touch_4_rank") {
            if (states.firstPass()) {
				setText("Can you touch the 4th rank?");
				play("touch_4_rank");

                hint_system.SetHints(new AbstractHint[] { rankHints[current_hint++] });
			}
            if (processTouchRank(3)) {

                hint_system.ClearHints();

				states.nextState(true);
			}
            return;
		}
		
		
		if (states.stateName() == "line_4_rank") {
            if (states.firstPass()) {

				// No Rotate here: the line keeps the turn it got in line_1_rank and is only moved
				// to row 3.
				redLine.SetActive(true);
                redLine.transform.position =
                new Vector3(getCellX(3) + blackCell.renderer.bounds.size.x * 0.5f, 
                    getCellY(3), 
                    redLine.transform.position.z);

                originDigitsColor = rightNumbers[3].GetComponent<TextMesh>().color;

                rightNumbers[3].GetComponent<TextMesh>().color = highlightedDigitsColor;
                leftNumbers[3].GetComponent<TextMesh>().color = highlightedDigitsColor;
			}
            if (states.stateTime() > highlite_time)
            {
				redLine.SetActive(false);
                rightNumbers[3].GetComponent<TextMesh>().color = originDigitsColor;
                leftNumbers[3].GetComponent<TextMesh>().color = originDigitsColor;
				states.nextState(true);
			}
		}


		if (states.stateName() == "touch_8_rank") {
            if (states.firstPass()) {
				setText("Can you touch the 8th rank?");
				play("touch_8_rank");

                hint_system.SetHints(new AbstractHint[] { rankHints[current_hint++] });
			}
            if (processTouchRank(7)) {

                hint_system.ClearHints();

                setText("Wow you are smart!");
                // you_smart plays on into line_8_rank; the reward state then waits for all
                // playback to end.
                play("you_smart");
                
                states.nextState(true);
			}
            return;
		}
		
		
		if (states.stateName() == "line_8_rank") {
            if (states.firstPass())
            {

				// Same rotation as line_4_rank, moved to row 7.
				redLine.SetActive(true);
                redLine.transform.position =
                new Vector3(getCellX(3) + blackCell.renderer.bounds.size.x * 0.5f, 
                    getCellY(7), 
                    redLine.transform.position.z);

                originDigitsColor = rightNumbers[7].GetComponent<TextMesh>().color;

                rightNumbers[7].GetComponent<TextMesh>().color = highlightedDigitsColor;
                leftNumbers[7].GetComponent<TextMesh>().color = highlightedDigitsColor;

			}
            if (states.stateTime() > highlite_time)
            {
				redLine.SetActive(false);
                rightNumbers[7].GetComponent<TextMesh>().color = originDigitsColor;
                leftNumbers[7].GetComponent<TextMesh>().color = originDigitsColor;
				states.nextState(true);
			}
		}

        #endregion rank_touch_activities

        #region file_touch_activities

        if (states.stateName() == "player_choice_files")
        {
            // Returns while any clip plays; this check comes before firstPass, so nothing is set
            // up while a clip is still playing.
            if (visualManager.isPlaying(null))
                return;
            if (states.firstPass())
            {
                yesObject.SetActive(true);
                noObject.SetActive(true);
                play("bonus_level");
            }
            // Turns the tap into world space and asks Physics2D which collider lies under it, so
            // yes and no need 2D colliders to be found.
            if (Input.GetMouseButtonDown(0))
            {
                Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Collider2D result = Physics2D.OverlapPoint(new Vector2(pos.x, pos.y));
                if (result == null)
                    return;
                if (result.gameObject == yesObject)
                {
                    // Inserting touch_A_file and then calling nextState starts the file round;
                    // breakFirstBonus = true makes the skip button undo file-round visuals if it
                    // is pressed.
                    states.insertState("touch_A_file");

                    yesObject.SetActive(false);
                    noObject.SetActive(false);
                    breakFirstBonus = true;
                    skipButton.SetActive(true);
                    states.nextState(true);
                    return;
                }
                else if (result.gameObject == noObject)
                {
                    // On no, nothing is inserted, and nextState moves past player_choice_files.
                    yesObject.SetActive(false);
                    noObject.SetActive(false);
                    states.nextState(true);
                    return;
                }
            }
        }

        // Not tied to a state: it runs for any state that has not returned earlier in this frame
        // while the skip button is shown, which is from the file round onward.
        if (skipButton.activeInHierarchy && skipButton.activeSelf && Input.GetMouseButtonDown(0))
        {
            Collider2D result = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
            if (result != null && result.gameObject == skipButton)
            {
                // Stops the current clip and clears the hints before leaving the round, so neither
                // carries into the fade.
                visualManager.stop();
                skipButton.SetActive(false);

                hint_system.ClearHints();

                // In the file round only the line and the letter colors need undoing; the current
                // state is removed, and disappear_objects is inserted and jumped to.
                if (breakFirstBonus)
                {
                    redLine.SetActive(false);
                    foreach (var v in upLetters)
                        v.GetComponent<TextMesh>().color = originSymbolsColor;
                    foreach (var v in downLetters)
                        v.GetComponent<TextMesh>().color = originSymbolsColor;

                    states.removeCurrentState();
                    states.insertState("disappear_objects");
                    states.moveTo("disappear_objects");
                    return;
                }
                else
                {
                    // In the bonus round, cells, the answer box, the sum and the typed digits are
                    // removed, and a fresh processor holding only disappear_objects replaces every
                    // remaining state.
                    clearCells();
                    answerBlock.SetActive(false);
                    sumObject.SetActive(false);
                    foreach (var v in entered)
                    {
                        Destroy(v);
                    }
                    states = new state_processor();
                    states.addState("disappear_objects");
                    states.moveTo("disappear_objects");
                    return;
                }
                
            }
        }

        if (states.stateName() == "touch_A_file")
        {
            if (states.firstPass())
            {
                setText("Can you touch the a-file?");
                play("touch_a_file");
                // Each file touch state inserts its line state on first pass, and each line state
                // inserts the next touch state, so the file round is built one link at a time.
                states.insertState("line_A_file"); ;
                // Reset because the rank states left it at 3; fileHints[0], [1] and [2] follow.
                current_hint = 0;
                hint_system.SetHints(new AbstractHint[] { fileHints[current_hint++] });
			}

            // Same per-frame wait as the rank states, here for a tap inside column 0.
            if (processTouchFile(0))
            {

                hint_system.ClearHints();

				states.nextState(true);
			}
            return;
		}

		
		if (states.stateName() == "line_A_file") {

            if (states.firstPass())
            {
				redLine.SetActive(true);
                // Reset to identity so the line stands upright along a file; line_D_file and
                // line_H_file reuse this rotation.
                redLine.transform.rotation = Quaternion.identity;

                // y = getCellY(3) plus half a cell is the vertical centre of an 8-row board (-0.5
                // + 0.5 = 0 with 1-unit cells at the origin).
                redLine.transform.position =
                new Vector3(getCellX(0),
                    getCellY(3) + blackCell.renderer.bounds.size.y * 0.5f,
                    redLine.transform.position.z);

                originSymbolsColor = upLetters[0].GetComponent<TextMesh>().color;

                upLetters[0].GetComponent<TextMesh>().color = highlightedSymbolsColor;
                downLetters[0].GetComponent<TextMesh>().color = highlightedSymbolsColor;

                // The next touch state is inserted now, so the nextState below reaches it after
                // highlite_time.
                states.insertState("touch_D_file");
			}
            if (states.stateTime() > highlite_time)
            {
				redLine.SetActive(false);
                upLetters[0].GetComponent<TextMesh>().color = originSymbolsColor;
                downLetters[0].GetComponent<TextMesh>().color = originSymbolsColor;
				states.nextState(true);
			}

		}
		
		if (states.stateName() == "touch_D_file") {
            if (states.firstPass()) {
				setText("Can you touch the d-file?");
				play("touch_d_file");
				// Inserts its line state before the tap, as touch_A_file does.
				states.insertState("line_D_file");

                hint_system.SetHints(new AbstractHint[] { fileHints[current_hint++] });
			}
            if (processTouchFile(3)) {

                hint_system.ClearHints();

				states.nextState(true);
			}
            return;
		}
		
		
		if (states.stateName() == "line_D_file") {
            if (states.firstPass())
            {
				redLine.SetActive(true);
                redLine.transform.position =
                new Vector3(getCellX(3),
                    getCellY(3) + blackCell.renderer.bounds.size.y * 0.5f,
                    redLine.transform.position.z);

                originSymbolsColor = upLetters[3].GetComponent<TextMesh>().color;

                upLetters[3].GetComponent<TextMesh>().color = highlightedSymbolsColor;
                downLetters[3].GetComponent<TextMesh>().color = highlightedSymbolsColor;

                // Links the last touch state of the file round.
                states.insertState("touch_H_file");
			}
            if (states.stateTime() > highlite_time)
            {
				redLine.SetActive(false);
                upLetters[3].GetComponent<TextMesh>().color = originSymbolsColor;
                downLetters[3].GetComponent<TextMesh>().color = originSymbolsColor;
				states.nextState(true);
			}
		}


		if (states.stateName() == "touch_H_file") {
            if (states.firstPass()) {
				setText("Can you touch the h-file?");
				play("touch_h_file");
				states.insertState("line_H_file");

                hint_system.SetHints(new AbstractHint[] { fileHints[current_hint++] });
			}
            if (processTouchFile(7)) {

                hint_system.ClearHints();
                setText("Fantastic, you're a genius!");
                play("you_genius");

                // Game_28_2 is granted on the successful tap while you_genius starts; line_H_file
                // then waits for playback.
                rewards_system.GetInstance().Reward(reward_enum.Game_28_2);
                
                states.nextState(true);
			}
            return;
		}
		
		if (states.stateName() == "line_H_file") {
            if (states.firstPass())
            {
				redLine.SetActive(true);
                redLine.transform.position =
                new Vector3(getCellX(7),
                    getCellY(3) + blackCell.renderer.bounds.size.y * 0.5f,
                    redLine.transform.position.z);

                originSymbolsColor = upLetters[7].GetComponent<TextMesh>().color;

                upLetters[7].GetComponent<TextMesh>().color = highlightedSymbolsColor;
                downLetters[7].GetComponent<TextMesh>().color = highlightedSymbolsColor;

			}
            // Besides highlite_time, this also waits for you_genius to finish, so the bonus
            // question does not start over it.
            if (states.stateTime() > highlite_time && !visualManager.isPlaying(null))
            {
				redLine.SetActive(false);
                upLetters[7].GetComponent<TextMesh>().color = originSymbolsColor;
                downLetters[7].GetComponent<TextMesh>().color = originSymbolsColor;
				// The bonus choice is inserted only here, at the end of the file round.
				states.insertState("player_choice_bonus_round");
				states.nextState(true);
				return;
			}
		}

        #endregion file_touch_activities

        #region  bonus_round_part


        if (states.stateName() == "player_choice_bonus_round")
        {
            if (states.firstPass())
            {

                yesObject.SetActive(true);
                noObject.SetActive(true);
                // The skip button is hidden during the choice and comes back only if the bonus
                // round is accepted.
                skipButton.SetActive(false);
                setText("Choose yes if you want to play extra bonus round");
                play("bonus_extra_level");
            }
            if (Input.GetMouseButtonDown(0))
            {
                //yes or no
                Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Collider2D result = Physics2D.OverlapPoint(new Vector2(pos.x, pos.y));
                if (result == null)
                    return;
                if (result.gameObject == yesObject)
                {
                    // count_white_diagonals is inserted and reached, and breakFirstBonus = false
                    // switches the skip handler to its bonus cleanup path.
                    states.insertState("count_white_diagonals");

                    yesObject.SetActive(false);
                    noObject.SetActive(false);
                    skipButton.SetActive(true);
                    breakFirstBonus = false;
                    states.nextState(true);
                    return;
                }
                else if (result.gameObject == noObject)
                {
                    // Declining goes straight to the fade-out state.
                    states.insertState("disappear_objects");
                    states.nextState(true);
                    return;
                }
            }
        }
        if (states.stateName() == "disappear_objects")
        {
            if (states.firstPass())
            {
                skipButton.SetActive(false);

                // Fades yes, no and the board over 1 second without destroying them;
                // checkStateTime(1.0f) keeps the state for the length of the fade.
                disappear_object dyes = yesObject.AddComponent<disappear_object>();
                disappear_object dno = noObject.AddComponent<disappear_object>();
                disappear_object db = boardObject.AddComponent<disappear_object>();

                dyes.duration = dno.duration = db.duration = 1.0f;
                dyes.doDestroy = dno.doDestroy = db.doDestroy = false;
                dyes.shaderColorToFade = dno.shaderColorToFade = db.shaderColorToFade = "_Color";
            }
            states.checkStateTime(1.0f);

            return;
        }
        #endregion

        #region count_diagonals_part
        if (states.stateName() == "count_white_diagonals")
        {
            if (states.firstPass())
            {
                setText("Can you count all white diagonals?");
                play("count_white_diagonals");

                // First example diagonal: cells (0,3) down to (3,0). The state lasts as long as
                // the count_white_diagonals clip.
                createOneDiagonal(false, 0, 3, 3, 0, true);

                states.insertState("white_diagonal_second");
            }
            states.checkStateTime(length("count_white_diagonals"));
        }

        if (states.stateName() == "white_diagonal_second")
        {
            if (states.firstPass())
            {
                setText("Diagonals go at angle like this");
                play("remember_diagonals");

                // Adds a second example, (2,7) down to (7,2), without clearing, so both down-right
                // examples show together.
                createOneDiagonal(false, 2, 7, 7, 2, true);
                states.insertState("white_diagonal_third");
            }

            states.checkStateTime(length("remember_diagonals"));
        }
        if (states.stateName() == "white_diagonal_third")
        {
            if (states.firstPass())
            {
                // Clears the down-right examples before the up-right ones: (0,3) to (4,7) here and
                // (3,0) to (7,4) in the next state.
                clearCells();
                setText("... or this.");
                play("or_this");
                createOneDiagonal(false, 0, 3, 4, 7);

                states.insertState("white_diagonal_fourth");
            }
            states.checkStateTime(waitDuration);
        }
        if (states.stateName() == "white_diagonal_fourth")
        {
            if (states.firstPass())
            {
                createOneDiagonal(false, 3, 0, 7, 4);
                states.insertState("input_white_diagonals");
            }
            // The up-right examples stay for waitDuration plus the length of or_this, then all
            // example cells are cleared before input starts.
            if (states.stateTime() > waitDuration+length("or_this"))
            {
                clearCells();
                states.nextState(true);
            }
        }

        if (states.stateName() == "input_white_diagonals")
        {
            if (states.firstPass())
            {

                setText("Count all white diagonals");
                // When the state is re-entered after a wrong answer, the error clip is still
                // playing, so the prompt is skipped rather than spoken over it.
                if (!GetComponent<visual_manager>().isPlaying("incorrect_count_together_level1")
                    && !GetComponent<visual_manager>().isPlaying("incorrect_count_together_level3"))
                {
                    play("type_white");
                }
                answerBlock.SetActive(true);

                // The keyboard is reset and turned off, and a new native_input_utils is built over
                // the answer box collider each time the state is entered.
                GetComponent<native_keyboard>().reset();
                GetComponent<native_keyboard>().turnOff();

                inputUtil = new native_input_utils(GetComponent<native_keyboard>(), answerBlock.collider2D, 2);
                lastTime = 0.0f;

                // Leftover digit sprites are destroyed and enteredNumber is set to -1, so the
                // first-digit branch below runs next.
                foreach (var v in entered)
                {
                    Destroy(v);
                }
                entered.Clear();
                enteredNumber = -1;

                //create hints
                hint_system.SetHints(new AbstractHint[] { countWhiteHint });
            }

            //entering is always possible

            inputUtil.inputActive(true);

            // Three branches. With no digit yet, it waits for currentText to parse and shows it as
            // the first digit. With a digit shown and inputText longer than 1, it takes the last
            // character as the second digit and checks the answer. Otherwise, a lone digit
            // confirmed with inputDone, or left alone for more than 7 seconds, resets the state.
            if (enteredNumber < 0)
            {
                
                int result = 0;
                if (!int.TryParse(GetComponent<native_keyboard>().currentText(), out result))
                    return;
                enteredNumber = result;
                lastTime = states.stateTime();

                // The parsed value itself indexes numberPad.pads.
                entered.Add(Instantiate(numberPad.pads[enteredNumber]) as GameObject);
                entered[entered.Count - 1].transform.localScale = enterNumberScale;
                entered[entered.Count - 1].GetComponent<SpriteRenderer>().color = Color.black;
                // The first digit sits 0.75 digit widths left of the answer box and half a height
                // up; the second goes 1.0 width to the right. With 1-unit digits the x offsets are
                // -0.75 and +1.0, and the y offset is +0.5 for both.
                Vector3 filledPosition = answerBlock.transform.position+
                    new Vector3(
                    numberPad.pads[enteredNumber].renderer.bounds.size.x * -0.75f,
                    numberPad.pads[enteredNumber].renderer.bounds.size.y * 0.5f);
                entered[entered.Count - 1].transform.position = filledPosition;
                entered[entered.Count - 1].SetActive(true);

            }
            else if (GetComponent<native_keyboard>().inputText().Length > 1)
            {
                int result = 0;
                string text = GetComponent<native_keyboard>().inputText();
                // Only the last character is parsed, so with inputText "13" the second digit is 3
                // and enteredNumber becomes 1 * 10 + 3 = 13.
                if (!int.TryParse("" + text[text.Length - 1], out result))
                    return;
                int secondDigit = result;
                enteredNumber = enteredNumber * 10 + secondDigit;

                entered.Add(Instantiate(numberPad.pads[secondDigit]) as GameObject);
                entered[entered.Count - 1].GetComponent<SpriteRenderer>().color = Color.black;
                entered[entered.Count - 1].transform.localScale = enterNumberScale;
                entered[entered.Count - 1].SetActive(true);
                Vector3 filledPosition = answerBlock.transform.position +
                    new Vector3(
                    numberPad.pads[secondDigit].renderer.bounds.size.x * 1.0f,
                    numberPad.pads[secondDigit].renderer.bounds.size.y * 0.5f);
                entered[entered.Count - 1].transform.position = filledPosition;

                // 13 is also the number of white diagonals that say_all_white_diagonals walks
                // through below.
                if (inputUtil.checkEnteredNumber(13))
                {
                    setText("Right, 13 diagonals in both directions");

                    play("well_white");

                    enteredNumber = -1;

                    // wait_white is inserted first (only once, through the flag) and
                    // reward_29_1_phase_1 second, right before nextState.
                    if (!wait_white_inserted)
                    {
                        states.insertState("wait_white");
                        wait_white_inserted = true;
                    }

                    states.insertState("reward_29_1_phase_1");

                    hint_system.ClearHints();
					states.nextState(true);
					return;
				}
                else if (inputUtil.checkMistakeAndClear())
                {
                    play("incorrect_count_together_level1");
					foreach(var v in entered) {
						Destroy(v);
					}
					entered.Clear();
					enteredNumber = -1;
					
					states.moveTo(states.stateName());
					return;
				}
            }
            else if (GetComponent<native_keyboard>().inputText().Length == 1 && GetComponent<native_keyboard>().inputDone()
                    || (entered.Count == 1 && states.stateTime()-lastTime>7)) {
                // Reached when a single digit was confirmed as done, or when the first digit has
                // sat alone for more than 7 seconds of state time (a digit at 2.0 s and nothing
                // more by 9.1 s gives 7.1). The keyboard and the input helper are rebuilt and the
                // state is re-entered.
                lastTime = states.stateTime();
				GetComponent<native_keyboard>().reset();
				GetComponent<native_keyboard>().turnOff();

				inputUtil = new native_input_utils(GetComponent<native_keyboard>(), answerBlock.collider2D, 2);
				play("incorrect_count_together_level3");

				foreach(var v in entered) {
					Destroy(v);
				}
				entered.Clear();
				enteredNumber = -1;

				states.moveTo(states.stateName());
				return;

			}
		}

        // Waits for well_white and any other clip to end; phase 2, inserted on first pass, then
        // grants Game_29_1.
        if (states.stateName() == "reward_29_1_phase_1")
        {
            if (states.firstPass())
            {
                states.insertState("reward_29_1_phase_2");
            }
            states.nextState(!visualManager.isPlaying(null));
            return;
        }
        if (states.stateName() == "reward_29_1_phase_2")
        {
            if (states.firstPass())
            {
                rewards_system.GetInstance().Reward(reward_enum.Game_29_1);
            }
            states.nextState(!rewards_system.GetInstance().IsPlayerRewardingNow());
            return;
        }
        #endregion


        #region count_diagonal_seq

        // Reached from count_all_white_hint by name, or through the chain after a correct white
        // count; on first pass it inserts the walk-through right after itself.
        if (states.stateName() == "wait_white")
        {
            if (states.firstPass())
            {
                //ask a child to say how many diagonals
                states.insertState("say_all_white_diagonals");
            }

            // While the hint clip plays, the timing check is held off; stateTime keeps running
            // meanwhile, so after the hint only silence may still be missing.
            if (visualManager.isPlaying("hint_count_together_level1"))
                return;

            if (states.stateTime()>waitDuration
				&& !visualManager.isPlaying(null))
				{
					answerBlock.SetActive(false);
					foreach(var v in entered) {
						Destroy(v);
                    }
                    entered.Clear();
					states.nextState(true);
				}
        }

        if (states.stateName() == "say_all_white_diagonals")
        {
            if (states.firstPass())
            {
                // Index 1 draws (0,5) to (2,7). Each time playback ends the index goes up, the
                // cells are cleared, and the next diagonal is drawn with the clip named by its
                // number.
                currentDiagonalIndex = 1;
                play("" + currentDiagonalIndex);
                createOneDiagonal(false, 0, 5, 2, 7);
            }

            if (!visualManager.isPlaying(null))
            {
                //next one diagonal
                currentDiagonalIndex++;
                clearCells();
                // Indexes 1 to 3 are up-right lines from column 0 at rows 5, 3 and 1, and 4 to 6
                // start on row 0 at columns 1, 3 and 5. Indexes 7 to 10 run down-right from column
                // 0 at rows 1, 3, 5 and 7, and 11 to 13 start on row 7 at columns 2, 4 and 6. That
                // is 6 + 7 = 13, the count checked in input_white_diagonals.
                if (currentDiagonalIndex<14)
                {
                    play("" + currentDiagonalIndex);
                    if (currentDiagonalIndex < 4)
                    {
                        createOneDiagonal(false, 0, 7 - 2 * currentDiagonalIndex, 2 * currentDiagonalIndex, 7);
                    }
                    if (currentDiagonalIndex > 3 && currentDiagonalIndex < 7)
                    {
                        // Index 5 gives offset 3 and cells (3,0) to (7,4).
                        int offset = 2 * (currentDiagonalIndex - 4) + 1;
                        createOneDiagonal(false, offset, 0, 7, 7 - offset);
                    }
                    if (currentDiagonalIndex > 6 && currentDiagonalIndex < 11)
                    {
                        // Index 10 gives last = 7, the long line from (0,7) down to (7,0).
                        int last = 2 * (currentDiagonalIndex - 7) + 1;
                        createOneDiagonal(false, 0, last, last, 0, true);
                    }
                    if (currentDiagonalIndex > 10)
                    {
                        // Index 13 gives last = 6, the two cells (6,7) and (7,6).
                        int last = 2 * (currentDiagonalIndex - 10);
                        createOneDiagonal(false, last, 7, 7, last, true);
                    }

                }
                else
                {
                    // A normal pass continues to the black round; after a hint the player goes
                    // back to type the white count, and the flag is cleared for the next hint.
                    if (!doing_count_hint)
                    {
                        states.insertState("count_black_diagonals");
                        states.nextState(true);
                    }
                    else
                    {
                        states.moveTo("input_white_diagonals");
                        doing_count_hint = false;
                    }
                    
                }
            }
        }

        if (states.stateName() == "count_black_diagonals")
        {
            if (states.firstPass())
            {
                setText("Can you count all black diagonals?");
                play("count_black_diagonals");

                // Black examples start on an even column plus row: (0,4) down to (4,0), then (5,7)
                // to (7,5), then up-right (0,4) to (3,7) and (4,0) to (7,3).
                createOneDiagonal(true, 0, 4, 4, 0, true);

                states.insertState("black_diagonal_second");
            }

            states.checkStateTime(length("count_black_diagonals"));
        }

        if (states.stateName() == "black_diagonal_second")
        {
            if (states.firstPass())
            {
                setText("They go at angle like this...");
                play("remember_diagonals");

                // Added without clearing, as in white_diagonal_second.
                createOneDiagonal(true, 5, 7, 7, 5, true);
                states.insertState("black_diagonal_third");
            }

            states.checkStateTime(length("remember_diagonals"));
        }

        if (states.stateName() == "black_diagonal_third")
        {
            if (states.firstPass())
            {
                clearCells();
                setText("... or this.");
                play("or_this");
                createOneDiagonal(true, 0, 4, 3, 7);

                states.insertState("black_diagonal_fourth");
            }
            states.checkStateTime(waitDuration);
        }

        if (states.stateName() == "black_diagonal_fourth")
        {
            if (states.firstPass())
            {
                createOneDiagonal(true, 4, 0, 7, 3);
                states.insertState("input_black_diagonals");
            }
            // Unlike white_diagonal_fourth, this waits for waitDuration plus silence rather than
            // waitDuration plus the length of or_this.
            if (states.stateTime() > waitDuration
				&& !visualManager.isPlaying(null))
				{
					clearCells();
					states.nextState(true);
				}
        }

        if (states.stateName() == "input_black_diagonals")
        {
            // Same three-branch input as input_white_diagonals, with countBlackHint, type_black
            // and a Try again line on a counted mistake.
            if (states.firstPass())
            {

                setText("Count all black diagonals");
                if (!GetComponent<visual_manager>().isPlaying("incorrect_count_together_level1")
                    && !GetComponent<visual_manager>().isPlaying("incorrect_count_together_level3"))
                {
                    play("type_black");
                }
                answerBlock.SetActive(true);
                GetComponent<native_keyboard>().reset();
                GetComponent<native_keyboard>().turnOff();

                inputUtil = new native_input_utils(GetComponent<native_keyboard>(), answerBlock.collider2D, 2);
                enteredNumber = -1;
                lastTime = 0;
                hint_system.SetHints(new AbstractHint[] { countBlackHint });
            }
            inputUtil.inputActive(true);

            if (enteredNumber < 0)
            {
                int result = 0;
                if (!int.TryParse(GetComponent<native_keyboard>().currentText(), out result))
                    return;
                enteredNumber = result;
                lastTime = states.stateTime();

                entered.Add(Instantiate(numberPad.pads[enteredNumber]) as GameObject);
                entered[entered.Count - 1].transform.localScale = enterNumberScale;
                entered[entered.Count - 1].GetComponent<SpriteRenderer>().color = Color.black;
                Vector3 filledPosition = answerBlock.transform.position +
                    new Vector3(
                    numberPad.pads[enteredNumber].renderer.bounds.size.x * -0.75f,
                    numberPad.pads[enteredNumber].renderer.bounds.size.y * 0.5f);
                entered[entered.Count - 1].transform.position = filledPosition;
                entered[entered.Count - 1].SetActive(true);

            }
            else if (GetComponent<native_keyboard>().inputText().Length > 1)
            {
                int result = 0;
                string text = GetComponent<native_keyboard>().inputText();
                if (!int.TryParse("" + text[text.Length - 1], out result))
                    return;
                int secondDigit = result;
                enteredNumber = enteredNumber * 10 + secondDigit;

                entered.Add(Instantiate(numberPad.pads[secondDigit]) as GameObject);
                entered[entered.Count - 1].GetComponent<SpriteRenderer>().color = Color.black;
                entered[entered.Count - 1].transform.localScale = enterNumberScale;
				entered[entered.Count - 1].SetActive(true);
				
                Vector3 filledPosition = answerBlock.transform.position +
                    new Vector3(
                    numberPad.pads[secondDigit].renderer.bounds.size.x * 1.0f,
                    numberPad.pads[secondDigit].renderer.bounds.size.y * 0.5f);
                entered[entered.Count - 1].transform.position = filledPosition;

                // Again 13: say_all_black_diagonals also walks 7 up-right and 6 down-right lines.
                if (inputUtil.checkEnteredNumber(13))
                {
                    //wow, right
                    setText("Perfect, 13 diagonals in both directions");

                    play("well_black");

                    enteredNumber = -1;

                    // As in the white round, wait_black is inserted once and reward_29_2_phase_1
                    // after it, before nextState.
                    if (!wait_black_inserted)
                    {
                        states.insertState("wait_black");
                        wait_black_inserted = true;
                    }
                    states.insertState("reward_29_2_phase_1");

                    hint_system.ClearHints();
					states.nextState(true);
					return;
				}
                else if (inputUtil.checkMistakeAndClear())
                {
                    setText("Try again");
                    play("incorrect_count_together_level1");
					foreach(var v in entered) {
						Destroy(v);
                    }
                    entered.Clear();
                    enteredNumber = -1;
                    states.moveTo(states.stateName());
                    return;
                }
            
			}
            else if (GetComponent<native_keyboard>().inputText().Length == 1 && GetComponent<native_keyboard>().inputDone()
				|| (entered.Count == 1 && states.stateTime()-lastTime>7)) {
				lastTime = states.stateTime();
				GetComponent<native_keyboard>().reset();
				GetComponent<native_keyboard>().turnOff();

				inputUtil = new native_input_utils(GetComponent<native_keyboard>(), answerBlock.collider2D, 2);
				play("incorrect_count_together_level3");

				foreach(var v in entered) {
					Destroy(v);
				}
				entered.Clear();
				enteredNumber = -1;
				
				states.moveTo(states.stateName());
				return;
			}
        }

        if (states.stateName() == "reward_29_2_phase_1")
        {
            if (states.firstPass())
            {
                states.insertState("reward_29_2_phase_2");
            }
            // Advances once the praise clip and everything else has stopped; phase 2 then grants
            // Game_29_2.
            states.nextState(!visualManager.isPlaying(null));
            return;
        }
        if (states.stateName() == "reward_29_2_phase_2")
        {
            if (states.firstPass())
            {
                rewards_system.GetInstance().Reward(reward_enum.Game_29_2);
            }
            states.nextState(!rewards_system.GetInstance().IsPlayerRewardingNow());
            return;
        }

        #endregion count_diagonals_part

        #region count_diagonal_seq

        if (states.stateName() == "wait_black")
        {
            if (states.firstPass())
            {
                //ask a child to say how many diagonals
                states.insertState("say_all_black_diagonals");
            }

            // Unlike wait_white, there is no waitDuration or hint-clip check: it advances as soon
            // as nothing plays, and it also resets enteredNumber.
            if (!visualManager.isPlaying(null))
            {
                answerBlock.SetActive(false);
                foreach (var v in entered)
                {
                    Destroy(v);
                }
                entered.Clear();
                enteredNumber = -1;
                states.nextState(true);
            }

        }

        if (states.stateName() == "say_all_black_diagonals")
        {
            if (states.firstPass())
            {
                // Index 1 draws (0,6) to (1,7). Indexes 2 and 3 start at rows 4 and 2 (last = 8 -
                // 2n), and 4 to 7 start on row 0 at columns 0, 2, 4 and 6, with index 4 the long
                // line (0,0) to (7,7). Indexes 8 to 10 run down from column 0 at rows 2, 4 and 6,
                // and 11 to 13 from row 7 at columns 1, 3 and 5, giving 7 + 6 = 13.
                currentDiagonalIndex = 1;
                play("" + currentDiagonalIndex);
                createOneDiagonal(true, 0, 6, 1, 7);
            }

            if (!visualManager.isPlaying(null))
            {
                //next one diagonal
                currentDiagonalIndex++;
                clearCells();
                if (currentDiagonalIndex < 14)
                {
                    play("" + currentDiagonalIndex);
                    if (currentDiagonalIndex < 4)
                    {
                        // Index 2 gives last = 4, so createOneDiagonal(true, 0, 4, 3, 7) draws
                        // (0,4) to (3,7).
                        int last = 8 - 2 * currentDiagonalIndex;
                        createOneDiagonal(true, 0, last, 7 - last, 7);
                    }
                    if (currentDiagonalIndex>3 && currentDiagonalIndex < 8)
                    {
                        int last = 2 * (currentDiagonalIndex - 4);
                        createOneDiagonal(true, last, 0, 7, 7 - last);
                    }
                    if (currentDiagonalIndex >7 && currentDiagonalIndex < 11)
                    {
                        int last = 2 * (currentDiagonalIndex - 7);
                        createOneDiagonal(true, 0, last, last, 0, true);
                    }
                    if (currentDiagonalIndex >10 )
                    {
                        // Index 11 gives last = 2 * 1 - 1 = 1, cells (1,7) down to (7,1).
                        int last = 2 * (currentDiagonalIndex - 10)-1;
                        createOneDiagonal(true, last, 7, 7, last, true);
                    }

                }
                else
                {
                    // A normal pass moves on to the combined count; after a hint it returns to
                    // input_black_diagonals.
                    if (!doing_count_hint)
                    {
                        states.insertState("count_all_diagonals");
                        states.nextState(true);
                    }
                    else
                    {
                        states.moveTo("input_black_diagonals");
                        doing_count_hint = false;
                    }
                }
            }
        }

        if (states.stateName() == "count_all_diagonals")
        {
            if (states.firstPass())
            {
                foreach (var v in entered)
                {
                    Destroy(v);
                }
                entered.Clear();

                // The board fades out over 1 s while the sum object fades in over 2 s; both
                // components are added on first pass.
                disappear_object d = boardObject.AddComponent<disappear_object>();
                d.shaderColorToFade = "_Color";
                d.duration = 1.0f;
                d.doDestroy = false;

                sumObject.SetActive(true);
                appear_object a = sumObject.AddComponent<appear_object>();
                a.duration = 2.0f;
                a.shaderColorToFade = "_Color";


                setText("How many diagonals all together?");
                // Skips how_diagonals when the state is re-entered while the mistake clip
                // 13p13eq26 or the timeout clip is still playing.
                if (!GetComponent<visual_manager>().isPlaying("13p13eq26") 
                    && !GetComponent<visual_manager>().isPlaying("incorrect_count_together_level3"))
                {
                    play("how_diagonals");
                }

                enteredNumber = -1;
                answerBlock.SetActive(true);
                lastTime = 0;
                GetComponent<native_keyboard>().reset();
                GetComponent<native_keyboard>().turnOff();

                inputUtil = new native_input_utils(GetComponent<native_keyboard>(), answerBlock.collider2D, 2);

                //create hints
                hint_system.SetHints(new AbstractHint[] { countAllHint });
            }

            inputUtil.inputActive(true);

            if (enteredNumber < 0)
            {

                int result = 0;
                if (!int.TryParse(GetComponent<native_keyboard>().currentText(), out result))
                    return;
                enteredNumber = result;
                lastTime = states.stateTime();

                entered.Add(Instantiate(numberPad.pads[enteredNumber]) as GameObject);
                entered[entered.Count - 1].transform.localScale = enterNumberScale;
                entered[entered.Count - 1].GetComponent<SpriteRenderer>().color = Color.black;
                Vector3 filledPosition = answerBlock.transform.position +
                    new Vector3(
                    numberPad.pads[enteredNumber].renderer.bounds.size.x * -0.75f,
                    numberPad.pads[enteredNumber].renderer.bounds.size.y * 0.5f);
                entered[entered.Count - 1].transform.position = filledPosition;
                entered[entered.Count - 1].SetActive(true);

            }
            else if (GetComponent<native_keyboard>().inputText().Length > 1)
            {
                int result = 0;
                string text = GetComponent<native_keyboard>().inputText();
                if (!int.TryParse("" + text[text.Length - 1], out result))
                    return;
                int secondDigit = result;
                enteredNumber = enteredNumber * 10 + secondDigit;

                entered.Add(Instantiate(numberPad.pads[secondDigit]) as GameObject);
                entered[entered.Count - 1].GetComponent<SpriteRenderer>().color = Color.black;
                entered[entered.Count - 1].transform.localScale = enterNumberScale;
                entered[entered.Count - 1].SetActive(true);
                Vector3 filledPosition = answerBlock.transform.position +
                    new Vector3(
                    numberPad.pads[secondDigit].renderer.bounds.size.x * 1.0f,
                    numberPad.pads[secondDigit].renderer.bounds.size.y * 0.5f);
                entered[entered.Count - 1].transform.position = filledPosition;

                // 26 = 13 white + 13 black diagonals from the two walk-throughs.
                if (inputUtil.checkEnteredNumber(26))
                {
                    //wow, right
                    setText("26! That's a lot. Wow!");
                    play("26_wow");

                    enteredNumber = -1;
                    // wait_all is inserted and then reward_29_3_phase_1; when the reward ends,
                    // reward_29_3_phase_2 jumps to wait_all by name.
                    states.insertState("wait_all");

                    states.insertState("reward_29_3_phase_1");

                    hint_system.ClearHints();
					states.nextState(true);
					return;
				}
                else if (inputUtil.checkMistakeAndClear())
                {
                    // A counted mistake here plays 13p13eq26 instead of the general error clip,
                    // then the state restarts.
                    play("13p13eq26");
					foreach(var v in entered) {
						Destroy(v);
                    }
                    entered.Clear();
                    enteredNumber = -1;

                    states.moveTo(states.stateName());
                    return;
                }
            
			}
			else if (GetComponent<native_keyboard>().inputText().Length == 1 && GetComponent<native_keyboard>().inputDone()
				|| (entered.Count == 1 && states.stateTime()-lastTime>7)) {
				lastTime = states.stateTime();
				GetComponent<native_keyboard>().reset();
				GetComponent<native_keyboard>().turnOff();

				inputUtil = new native_input_utils(GetComponent<native_keyboard>(), answerBlock.collider2D, 2);
				play("incorrect_count_together_level3");

				foreach(var v in entered) {
					Destroy(v);
				}
				entered.Clear();
				enteredNumber = -1;

				states.moveTo(states.stateName());
				return;
			}
        }

        if (states.stateName() == "reward_29_3_phase_1")
        {
            if (states.firstPass())
            {
                states.insertState("reward_29_3_phase_2");
            }
            states.nextState(!visualManager.isPlaying(null));
            return;
        }
        if (states.stateName() == "reward_29_3_phase_2")
        {
            if (states.firstPass())
            {
                rewards_system.GetInstance().Reward(reward_enum.Game_29_3);
            }

            if (!rewards_system.GetInstance().IsPlayerRewardingNow())
            {
                // moveTo rather than nextState, so wait_all is reached by name.
                states.moveTo("wait_all");
            }
            return;
        }
        if (states.stateName() == "wait_all")
        {
            if (states.firstPass())
            {
                foreach (var v in entered)
                {
                    Destroy(v);
                }
                entered.Clear();
                // Sets the faded board active, and hides the sum and the answer box.
                boardObject.SetActive(true);
                sumObject.SetActive(false);
                answerBlock.SetActive(false);
            }
            if (states.stateTime() > waitDuration && !visualManager.isPlaying(null))
            {
                // A processor with no state added; the check at the top of Update then hands over
                // to theme13_cut_and_activity30.
                states = new state_processor();
            }
        }

        #endregion count_diagonal_seq
    }

	/// <summary>
	/// Hit test for one rank: a box centred on the board's x and the rank's row y, one board wide
	/// and one cell tall. With an 8x8 board of 1-unit cells at the origin, rankI = 3 gives centre
	/// (0, -0.5) and size (8, 1), so taps with y from -1 to 0 count.
	/// </summary>
	bool processTouchRank(int rankI) 
	{
		bool success = false;
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// ScreenToWorldPoint with the mouse's zero depth returns a point at the camera's
			// depth, and the test box is only 1 deep around z = 0, so z is zeroed first.
			pos.z = 0;
            Bounds temp = new Bounds(
                new Vector3(boardObject.transform.position.x, getCellY(rankI), 0),
                new Vector3(boardObject.renderer.bounds.size.x, blackCell.renderer.bounds.size.y, 1));
            if (temp.Contains(pos))
            {
                success = true;
            }
            else if (boardObject.renderer.bounds.Contains(pos))
            {
                play("try_again");
            }

        }
        return success;
	}

	/// <summary>
	/// The same test turned on its side: centred on the file's x and the board's y, one cell wide
	/// and the whole board tall. On the example board, fileI = 7 gives centre (3.5, 0) and accepts
	/// x from 3 to 4.
	/// </summary>
	bool processTouchFile(int fileI)
    {
        bool success = false;
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			pos.z = 0;
			Bounds temp = new Bounds(
                new Vector3(getCellX(fileI), boardObject.transform.position.y, 0),
                new Vector3(blackCell.renderer.bounds.size.x, boardObject.renderer.bounds.size.y, 1));
            if (temp.Contains(pos))
            {
                success = true;
            }
            else if (boardObject.renderer.bounds.Contains(pos))
            {
                play("try_again");
            }

        }
        return success;
	}
}
