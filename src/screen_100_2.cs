/*
 * Runs a scripted tutorial as an ordered list of named states in stateProcessor, with Update
 * acting on the current state each frame. Most states start narration, panels or animator triggers
 * on their first pass, then advance when the clip stops or its length has elapsed. Two states hand
 * control to processActivity, which runs one drag task at a time for numbers and then letters,
 * sharing currentActivity and currentIndex. Each activity is followed by a reward state that waits
 * for its reward episode. After the last state the script disables itself, hides the scene and
 * enables screen_101 on the same object.
 */
using UnityEngine;
using System.Linq;

[RequireComponent(typeof(visual_manager))]
public class screen_100_2 : MonoBehaviour {
    const string ST_ONE_MORE_THING = "show_num";
    const string ST_NUMBER_ALL_RANKS = "number_all_ranks";
    const string ST_PRESS_NUMBER = "press";
    const string ST_DRAG_NUMBER = "drag";
    const string ST_NUMBER_REST = "number_rest";
    const string ST_ACTIVITY_DRAG_NUMBERS = "numbers";
    const string ST_REWARD_1 = "reward_1";
    const string ST_NAME_FILES = "name_files";
    const string ST_PRESS_LETTER = "press_letter";
    const string ST_DRAG_LETTER = "drag_letter";
    const string ST_TRY_REST = "try_rest";
    const string ST_ACTIVITY_DRAG_LETTERS = "letters";
    const string ST_REWARD_2 = "reward_2";
    const string ST_INFO_ABOUT_CHESSBOARD_AT_HOME = "info_about_chessboard_at_home";
    const string ST_HIGHLIGHT_SQUARE = "highlight";
    const string ST_MAKE_TEAM = "make_team";

    const string SND_YES_PERFECT = "yes_perfect";
    const string SND_ONE_MORE_THING = "one_more_thing";
    const string SND_NUMBER_ALL_RANKS = "number_all_ranks";
    const string SND_PRESS = "press";
    const string SND_AND_DRAG = "drag";
    const string SND_NUMBER_REST = "number_rest";
    const string SND_NAME_FILES = "name_files";
    const string SND_TRY_REST = "try_rest";
    const string SND_LETS_SAY = "lets_say";
    const string SND_LETS_COUNT_TOGETHER = "lets_count_together";
    const string SND_FANTASTIC = "Fantastic";
    const string SND_INFO_ABOUT_CHESSBOARD_AT_HOME = "now_you_able";
    const string SND_MAKE_SURE = "make_sure";
    const string SND_MAKE_TEAM = "make_team";

    [SerializeField] private reward_episode rewardEpisodeForDigits;
    [SerializeField] private reward_episode rewardEpisodeForSymbols;

    [SerializeField] private GameObject scene;
    [SerializeField] private GameObject board;
    [SerializeField] private GameObject numberPanel;
    [SerializeField] private GameObject letterPanel;
    [SerializeField] private GameObject numberSideBar;
    [SerializeField] private GameObject letterSideBar;
    [SerializeField] private GameObject[] letters;
    [SerializeField] private GameObject[] numbers;
    [SerializeField] private Transform[] expectedLetterPositions;
    [SerializeField] private Transform[] expectedNumberPositions;
    [SerializeField] private Animator sceneAnimator;
    [SerializeField] private highlight_game_objects_hint highlightHint;
    [SerializeField] private AbstractHint alphabetHint;
    [SerializeField] private AbstractHint countingHint;

    private state_processor stateProcessor = new state_processor();

    /// <summary>
    /// Looked up on every access rather than cached.
    /// </summary>
    chessboard_decorator chessBoardDecorator {
        get {
            return board.GetComponentInChildren<chessboard_decorator>();
        }
    }

    visual_manager visualManager;

    /// <summary>
    /// The drag task for the current symbol. It is null between tasks, and that null prompts
    /// processActivity to create the next task.
    /// </summary>
    activity_37_drag_object currentActivity;
    /// <summary>
    /// Index into numbers or letters of the symbol being dragged. Element 0 is never a task,
    /// because it is shown on the board beforehand.
    /// </summary>
    int currentIndex = 0;

	void Start () {
        board.SetActive(true);
        numberPanel.SetActive(false);
        letterPanel.SetActive(false);
        numberSideBar.SetActive(false);
        letterSideBar.SetActive(false);
        visualManager = GetComponent<visual_manager>();
        // The order given here is the order in which the steps run.
        stateProcessor.addStates(ST_ONE_MORE_THING, ST_NUMBER_ALL_RANKS, 
            ST_PRESS_NUMBER, ST_DRAG_NUMBER, ST_NUMBER_REST, 
            ST_ACTIVITY_DRAG_NUMBERS, ST_REWARD_1, ST_NAME_FILES, 
            ST_PRESS_LETTER, ST_DRAG_LETTER, ST_TRY_REST, 
            ST_ACTIVITY_DRAG_LETTERS, ST_REWARD_2, 
            ST_INFO_ABOUT_CHESSBOARD_AT_HOME, ST_HIGHLIGHT_SQUARE, ST_MAKE_TEAM);
	}

    void Update() {
        // These checks throw on every frame while a required reference is missing.
        if (visualManager == null) throw new UnityException("Отсутствует ссылка на скрипт, управляющий воспроизведение звуковых файлов!");
        if (rewardEpisodeForDigits == null || rewardEpisodeForSymbols == null) throw new UnityException("Отсутствует ссылка на один из эпизодов с награждением игрока!");
        switch (stateProcessor.stateName()) {
            case ST_ONE_MORE_THING:
                // Pattern used by most states: on the first frame, show objects and start the
                // narration; on later frames, advance once the clip has stopped.
                if (stateProcessor.firstPass()) {
                    this.numberPanel.SetActive(true);
                    this.numberSideBar.SetActive(true);
                    visualManager.play(SND_ONE_MORE_THING, 0, float.MaxValue);
                } else stateProcessor.nextState(!visualManager.isPlaying(SND_ONE_MORE_THING));
                break;
            case ST_NUMBER_ALL_RANKS:
                if (stateProcessor.firstPass()) {
                    this.sceneAnimator.enabled = true;
                    visualManager.play(ST_NUMBER_ALL_RANKS, 0, float.MaxValue);
                } else stateProcessor.nextState(!visualManager.isPlaying(ST_NUMBER_ALL_RANKS));
                break;
            case ST_PRESS_NUMBER:
                if (stateProcessor.firstPass()) visualManager.play(ST_PRESS_NUMBER, 0, float.MaxValue);
                // Timed states pass the clip length to checkStateTime instead of polling
                // isPlaying.
                stateProcessor.checkStateTime(visualManager.length(ST_PRESS_NUMBER));
                break;
            case ST_DRAG_NUMBER:
                if (stateProcessor.firstPass()) {
                    sceneAnimator.SetTrigger("number_drag");
                    visualManager.play(ST_DRAG_NUMBER, 0, float.MaxValue);
                }
                stateProcessor.checkStateTime(visualManager.length(ST_DRAG_NUMBER));
                break;
            case ST_NUMBER_REST:
                if (stateProcessor.firstPass()) {
                    // Puts the first number on the board as the worked example; the player drags
                    // the rest.
                    chessBoardDecorator.showNumber(0);
                    visualManager.play(ST_NUMBER_REST, 0, float.MaxValue);
                }
                stateProcessor.checkStateTime(visualManager.length(ST_NUMBER_REST));
                break;
            case ST_ACTIVITY_DRAG_NUMBERS:
                // Stays here until processActivity has run a drag task for every number after the
                // first.
                processActivity(true);
                break;
            case ST_REWARD_1:
                // The reward starts once, and this state ends only when the reward episode reports
                // finished, not when the sound ends.
                if (stateProcessor.firstPass()) {
                    visualManager.play(SND_YES_PERFECT);
                    rewardEpisodeForDigits.enabled = true;
                }
                else if (rewardEpisodeForDigits.IsEpisodeFinished()) stateProcessor.nextState(true);
                break;
            case ST_NAME_FILES:
                // Swaps the number panel and side bar for the letter ones before the letter steps.
                if (stateProcessor.firstPass()) {
                    visualManager.play(ST_NAME_FILES, 0, float.MaxValue);
                    this.numberSideBar.SetActive(false);
                    this.numberPanel.SetActive(false);
                    this.letterPanel.SetActive(true);
                    this.letterSideBar.SetActive(true);
                    this.sceneAnimator.SetTrigger("letter_appear");
                }
                stateProcessor.checkStateTime(visualManager.length(ST_NAME_FILES));
                break;
            case ST_PRESS_LETTER:
                if (stateProcessor.firstPass()) visualManager.play(ST_PRESS_NUMBER, 0, float.MaxValue);
                stateProcessor.checkStateTime(visualManager.length(ST_PRESS_NUMBER));
                break;
            case ST_DRAG_LETTER:
                if (stateProcessor.firstPass()) {
                    visualManager.play(ST_DRAG_NUMBER, 0, float.MaxValue);
                    this.sceneAnimator.SetTrigger("letter_drag");
                }
                this.stateProcessor.checkStateTime(visualManager.length(ST_DRAG_NUMBER));
                break;
            case ST_TRY_REST:
                if (this.stateProcessor.firstPass()) {
                    visualManager.play(ST_TRY_REST, 0, float.MaxValue);
                    // As with numbers, the first letter is shown on the board as the example.
                    this.chessBoardDecorator.showLetter(0);
                }
                this.stateProcessor.checkStateTime(visualManager.length(ST_TRY_REST));
                break;
            case ST_ACTIVITY_DRAG_LETTERS:
                processActivity(false);
                break;
            case ST_REWARD_2:
                if (this.stateProcessor.firstPass()) {
                    visualManager.play(SND_FANTASTIC);
                    this.rewardEpisodeForSymbols.enabled = true;
                }
                else if (this.rewardEpisodeForSymbols.IsEpisodeFinished()) this.stateProcessor.nextState(true);
                break;
            case ST_INFO_ABOUT_CHESSBOARD_AT_HOME:
                if (this.stateProcessor.firstPass()) {
                    visualManager.play(SND_INFO_ABOUT_CHESSBOARD_AT_HOME, 0, float.MaxValue);
                    this.letterSideBar.SetActive(false);
                    this.letterPanel.SetActive(false);
                }
                else this.stateProcessor.nextState(!visualManager.isPlaying(SND_INFO_ABOUT_CHESSBOARD_AT_HOME));
                break;
            case ST_HIGHLIGHT_SQUARE:
                if (this.stateProcessor.firstPass()) {
                    visualManager.play(SND_MAKE_SURE, 0, float.MaxValue);
                    // Makes the h1 square glow, using the same child lookup as
                    // chessBoardDecorator.
                    this.board.GetComponentInChildren<chessboard_decorator>().addGlow("h1");
                }
                else this.stateProcessor.nextState(!visualManager.isPlaying(SND_MAKE_SURE));
                break;
            case ST_MAKE_TEAM:
                if (this.stateProcessor.firstPass()) visualManager.play(SND_MAKE_TEAM, 0, float.MaxValue);
                else this.stateProcessor.nextState(!visualManager.isPlaying(SND_MAKE_TEAM));
                break;
        }

        // After the last state, control passes to screen_101 on the same object and this scene is
        // hidden.
        if (stateProcessor.noStates()) {        
            enabled = false;
            scene.SetActive(false);
            gameObject.GetComponent<screen_101>().enabled = true;
        }
        stateProcessor.updateTime ();
    }

    /// <summary>
    /// Runs one drag task at a time for indices 1 through Length-1. With 8 symbols, the first frame
    /// sets hints; the null activity then makes symbols 1 to 7 draggable and creates the task for
    /// index 1. When a task completes, its symbol is shown on the board and the task is destroyed.
    /// This repeats until index 7 is done; then currentIndex equals Length-1 = 7 and the state
    /// advances.
    /// </summary>
    void processActivity(bool isNumberActivity) {
        if (stateProcessor.firstPass()) {
            currentIndex = 0;
            // The counting or alphabet hint is paired with the highlight hint for the whole
            // activity and cleared when the activity ends.
            hint_system.SetHints(isNumberActivity ? countingHint : alphabetHint, highlightHint);
        }
        if (currentActivity == null) {
            var elements = isNumberActivity ? numbers : letters;
            if (currentIndex == elements.Length - 1) {
                hint_system.ClearHints();
                stateProcessor.nextState(true);
            }
            else {
                // Done only once, before the first task.
                if (currentIndex == 0) makeSymbolsDraggable(elements);
                currentIndex++;
                currentActivity = gameObject.AddComponent<activity_37_drag_object>();
                currentActivity.ExpectedObject = elements[currentIndex];
                if (isNumberActivity) {
                    currentActivity.ExpectedPosition = expectedNumberPositions[currentIndex];
                    currentActivity.FailHint = countingHint;
                } else {
                    currentActivity.ExpectedPosition = expectedLetterPositions[currentIndex];
                    currentActivity.FailHint = alphabetHint;
                }
                // Every symbol gets the current task's drop handler, so a drop on any symbol is
                // judged by this task.
                setOnDropHandler(elements, currentActivity.OnLetterDrop);        
                // The highlight hint targets only the symbol currently expected.
                highlightHint.AddNewTargetGameObject(currentActivity.ExpectedObject);
            }
        }
        else if (currentActivity.IsCompleted) {
            // A completed task reveals its symbol on the board, then is destroyed so that the next
            // frame starts the next task.
            if (isNumberActivity) chessBoardDecorator.showNumber(currentIndex);
            else chessBoardDecorator.showLetter(currentIndex);
            Destroy(currentActivity);
            currentActivity = null;
            // Highlight targets and the hint are reset between tasks.
            highlightHint.ClearCollectionOfTargetGameObjects();
            highlightHint.Disable();
        }
    }

    /// <summary>
    /// Assigns rather than adds, so each symbol holds just one handler at a time.
    /// </summary>
    void setOnDropHandler(GameObject[] gameObjects, drag_and_drop_script.OnDropDelegate onDrop) {
        foreach(GameObject go in gameObjects) go.GetComponent<drag_and_drop_script>().OnDrop = onDrop;
    }

    /// <summary>
    /// Skips element 0, the example already shown on the board.
    /// </summary>
    void makeSymbolsDraggable(GameObject[] symbols) {
        foreach (GameObject symbol in symbols.Skip (1)) symbol.GetComponent<drag_and_drop_script> ().enabled = true;
    }
}
