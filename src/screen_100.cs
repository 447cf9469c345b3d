/*
 * Runs a scripted lesson as a sequence of named states: a spoken intro, three rounds of vertical
 * line tracing, a reward, three rounds of horizontal tracing and another reward. A zigzag reveal
 * then shows the dark board cells one diagonal at a time. Most states act on their first pass and
 * advance when their speech, reward or tracing ends. Each tracing round adds a fresh activity_37
 * with chosen board line indices and registers the hint. When no states remain this component
 * disables itself and enables screen_100_2.
 */
using UnityEngine;

public class screen_100 : MonoBehaviour {
    private const string ST_HELP_ME = "help_me";
    private const string ST_VERTICAL_1 = "1_vert";
    private const string ST_VERTICAL_2 = "2_vert";
    private const string ST_VERTICAL_4 = "4_vert";
    private const string ST_REWARD_1 = "reward_1";
    private const string ST_HORIZONTAL_1 = "1_hor";
    private const string ST_HORIZONTAL_2 = "2_hor";
    private const string ST_HORIZONTAL_4 = "4_hor";
    private const string ST_REWARD_2 = "reward_2";
    private const string ST_WELL_DONE = "well_done";
    private const string ST_FILL_BLACK = "fill_black";
    private const string ST_WAIT_SPEECH = "wait_speech";

    private const string SND_HELP_ME = "help_me";
    private const string SND_DIVIDE_HALF = "divide_half";
    private const string SND_DIVIDE_AGAIN = "divide_again";
    private const string SND_ONE_MORE_TIME = "one_more_time";
    private const string SND_LEFT_RIGHT = "left_right";
    private const string SND_DIVIDE_MORE = "divide_more";
    private const string SND_DIVIDE_MORE_LAST = "divide_more_last";
    private const string SND_WELL_DONE_ZIGZAG = "well_done_zigzag";
    private const string SND_THATS_GREAT = "thats_great";
    private const string SND_WELL_DONE = "well_done";

    /// <summary>
    /// Supplies the current state name, the first-pass flag and the state timing used in Update.
    /// </summary>
    private state_processor stateProcessor = new state_processor();

    [SerializeField]
    private reward_episode rewardEpisodeForVerticalLines;
    [SerializeField]
    private reward_episode rewardEpisodeForHorizontalLines;
    [SerializeField]
    private GameObject stageObject;
    [SerializeField]
    private GameObject normalBoard;
    [SerializeField]
    private activity_37_board whiteBoard;
    [SerializeField]
    private activity_37_hint hint;
    [SerializeField]
    private GameObject normalBoardCellsContainer;
	
	private activity_37 currentLinesActivity;
    private visual_manager visualManager;

    /// <summary>
    /// Starts at zero and is first raised in the fill black state, so the first inserted state is
    /// fill_black_number_1.
    /// </summary>
    private int zigzagCounter;
	
	void Start () {
        stageObject.SetActive(true);
        visualManager = GetComponent<visual_manager>();

        stateProcessor.addStates(
            ST_HELP_ME,
            ST_VERTICAL_1,
            ST_VERTICAL_2,
            ST_VERTICAL_4,
            ST_REWARD_1,
            ST_HORIZONTAL_1,
            ST_HORIZONTAL_2,
            ST_HORIZONTAL_4,
            ST_REWARD_2,
            ST_WELL_DONE,
            ST_FILL_BLACK,
            ST_WAIT_SPEECH
        );

        BackgroundMusicController musicController = BackgroundMusicController.GetInstance ();
        if(musicController) {
            musicController.enabled = true;
            musicController.Play ();
        }
	}
	
	void Update () {
        if (stateProcessor.noStates()) {
            enabled = false;
            GetComponent<screen_100_2>().enabled = true;
            return;
        }
        stateProcessor.updateTime();

        // Checked before the switch because these names are built at run time and match no
        // constant.
        if (stateProcessor.stateName().StartsWith("fill_black_number")) {
            if (stateProcessor.firstPass()) {
                for (int i = 0; i < normalBoardCellsContainer.transform.childCount; i++) {
                    GameObject cell = normalBoardCellsContainer.transform.GetChild(i).gameObject;
                    if (cell.GetComponent<chessboard_object_cell>() && !cell.GetComponent<chessboard_object_cell>().whiteColor) {
                        // Example: in fill_black_number_1 the counter is 1, so dark cells with sum
                        // 0 appear; number_2 shows sum 2, and so on up to number_8, which shows
                        // sum 14.
                        uint sum = cell.GetComponent<chessboard_object_cell>().position.X + 7 - cell.GetComponent<chessboard_object_cell>().position.Y;
                        if (sum == (zigzagCounter - 1) * 2) {
                            cell.SetActive(true);
                        }
                    }
                }
                // No state is inserted after fill_black_number_8, which ends the zigzag.
                if (zigzagCounter < 8) {
                    stateProcessor.insertState("fill_black_number_" + (++zigzagCounter));
                }
            }
            // Paces the reveal with a 0.7 second state time check.
            stateProcessor.checkStateTime(0.7f);
        }

        switch (stateProcessor.stateName()) {
        case ST_HELP_ME:
            if (stateProcessor.firstPass()) {
                visualManager.play(SND_HELP_ME, 0, float.MaxValue);
            } else {
                // Advances only after the intro clip stops playing.
                stateProcessor.nextState(!visualManager.isPlaying(SND_HELP_ME));
            }
            break;
        case ST_VERTICAL_1:
            // Index 3 is the centre line; later rounds add 1 and 5, then 0, 2, 4 and 6, halving
            // each strip in turn.
            processLinesActivity(SND_DIVIDE_HALF, true, 3);
            break;
        case ST_VERTICAL_2:
            processLinesActivity(SND_DIVIDE_AGAIN, true, 1, 5);
            break;
        case ST_VERTICAL_4:
            processLinesActivity(SND_ONE_MORE_TIME, true, 0, 2, 4, 6);
            break;
        case ST_REWARD_1:
            if (stateProcessor.firstPass()) {
                visualManager.play(SND_THATS_GREAT, 0, float.MaxValue);
                // Enabling the episode starts it; later passes wait on IsEpisodeFinished.
                rewardEpisodeForVerticalLines.enabled = true;
            } else if (rewardEpisodeForVerticalLines.IsEpisodeFinished()) {
                stateProcessor.nextState(true);
            }
            break;
        case ST_HORIZONTAL_1:
            processLinesActivity(SND_LEFT_RIGHT, false, 3);
            break;
        case ST_HORIZONTAL_2:
            processLinesActivity(SND_DIVIDE_MORE, false, 1, 5);
            break;
        case ST_HORIZONTAL_4:
            processLinesActivity(SND_DIVIDE_MORE_LAST, false, 0, 2, 4, 6);
            break;
        case ST_REWARD_2:
            if (stateProcessor.firstPass()) {
                visualManager.play(ST_WELL_DONE, 0, float.MaxValue);
                rewardEpisodeForHorizontalLines.enabled = true;
            } else if (rewardEpisodeForHorizontalLines.IsEpisodeFinished()) {
                stateProcessor.nextState(true);
            }
            break;
        case ST_WELL_DONE:
            if (stateProcessor.firstPass()) {
                visualManager.play(SND_WELL_DONE_ZIGZAG, 0, float.MaxValue);
            } else {
                stateProcessor.nextState(!visualManager.isPlaying(SND_WELL_DONE_ZIGZAG));
            }
            break;
        case ST_FILL_BLACK:
            if (stateProcessor.firstPass()) {
                // The first pass queues the first zigzag state and shows the normal board; a later
                // pass hides every cell before advancing, so the zigzag states can reveal them.
                stateProcessor.insertState("fill_black_number_" + (++zigzagCounter));
                normalBoard.SetActive(true);
            } else {
                for (int i = 0; i < normalBoardCellsContainer.transform.childCount; i++) {
                    if (normalBoardCellsContainer.transform.GetChild(i).gameObject.GetComponent<chessboard_object_cell>()) {
                        normalBoardCellsContainer.transform.GetChild(i).gameObject.SetActive(false);
                    }
                }
                stateProcessor.nextState(true);
            }
            break;
        case ST_WAIT_SPEECH:
                if (stateProcessor.firstPass()) {
                    // After the zigzag, the white board goes and every cell is shown again,
                    // including the light ones the zigzag skipped.
                    whiteBoard.disable();
                    for (int i = 0; i < normalBoardCellsContainer.transform.childCount; i++) {
                        if (normalBoardCellsContainer.transform.GetChild(i).gameObject.GetComponent<chessboard_object_cell>()) {
                            normalBoardCellsContainer.transform.GetChild(i).gameObject.SetActive(true);
                        }
                    }
                }
            // Advances on every pass, including the first.
            stateProcessor.nextState(true);
            break;
        }
	}

    private void processLinesActivity(string soundName, bool vertical, params int[] expectedLineIds) {
        // Setup runs once per round; later frames only poll for completion.
        if (stateProcessor.firstPass()) {
            visualManager.play(soundName, 0, float.MaxValue);
            
            startLinesActivity(vertical, expectedLineIds);
            hint.activity = currentLinesActivity;
            hint_system.SetHints(hint);
        }

        if (currentLinesActivity.IsCompleted()) {
            // Destroying the activity before advancing leaves one activity_37 on this object per
            // round.
            resetCurrentLinesActivity();
            stateProcessor.nextState(true);
            hint_system.ClearHints();
        }
    }

    /// <summary>
    /// Adds a new activity_37, makes the chosen board lines visible and passes the board's new list
    /// as the lines to trace; the activity shrinks that list as lines are finished.
    /// </summary>
    private void startLinesActivity(bool vertical, params int[] expectedLineIds) {
        currentLinesActivity = gameObject.AddComponent<activity_37>();
        currentLinesActivity.Vertical = vertical;

        // начинали мы с белым фоном, поэтому сначала показываем нужные линии
        var expectedLines = vertical ? whiteBoard.getVerticalLines(expectedLineIds) : whiteBoard.getHorizontalLines(expectedLineIds);
        foreach (var expectedLine in expectedLines) {
            expectedLine.Appear();
        }

        currentLinesActivity.SetExpectedLines(expectedLines);
    }

	private void resetCurrentLinesActivity() {
		// Unity destroys the component at the end of the frame; clearing the field stops further
		// use here.
		Destroy(currentLinesActivity);
		currentLinesActivity = null;
	}
}
