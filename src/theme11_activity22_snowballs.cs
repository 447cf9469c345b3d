/*
 * Runs a snowball counting lesson as a queue of named states. The child taps nine grid cells in
 * order, and a snowball rolls in from off-screen onto each one. After every third ball, a narrated
 * sequence counts the balls in threes, and at six and nine it asks for the total through a number
 * keyboard. Update compares the current state name with each block in turn, and blocks move on
 * with nextState, insertState or moveTo, so the order of insertion decides what plays next. The
 * outline list, the saved number colour and the hint counters are shared across blocks, and when
 * the queue runs out the grid and snowballs are removed and theme11_activity23_choose is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class theme11_activity22_snowballs : MonoBehaviour {
    public GameObject sceneObject;
    public GameObject arrowObject;
    public GameObject textObject;
    public GameObject ballPrefab;
    public GameObject abrisPrefab;
    public GameObject gridObject;
    /// <summary>
    /// Target cells in tap order: snowball i lands on gridCells[i - 1], and index 6 (the seventh
    /// cell) is where the arrow goes after the six sequence.
    /// </summary>
    public GameObject[] gridCells;
    /// <summary>
    /// Snowball travel speed in world units per second; move_snow scales it by Time.deltaTime.
    /// </summary>
    public float moveSpeedInMeters;
    /// <summary>
    /// Seconds per counted ball in show_numbers_3, and the closing pause in number_3_4.
    /// </summary>
    public float waitDuration;
    public GameObject answerBlockOne;
    public GameObject answerBlockTwo;
    public GameObject answerBlockThree;
    public GameObject numberOne;
    public GameObject numberTwo;
    public GameObject numberThree;
    public GameObject numberSix;
    public GameObject numberNine;
    public GameObject resultGlowPrefab;
    /// <summary>
    /// These hints are registered with hint_system only while the total of six or nine is being
    /// typed, and cleared on a correct answer.
    /// </summary>
    public AbstractHint count_6Hint;
    public AbstractHint count_9Hint;

    /// <summary>
    /// Colour given back to an answer box once its answer is correct.
    /// </summary>
    public Color answerBoxOriginalColor = new Color(0.42f,0.68f,0.86f,1.0f);
    /// <summary>
    /// Places the arrow two units above the cell to tap next.
    /// </summary>
    private Vector3 arrowDelta = new Vector3(0, 2, 0);
    /// <summary>
    /// Start point of every snowball, computed in Start.
    /// </summary>
    private Vector3 spawnPos;
    private number_pad numberPad;
    private native_keyboard nativeInput;
    private native_input_utils inputUtil;
    private state_processor states = new state_processor();
    /// <summary>
    /// Snowballs in placement order, so snowballs[i] sits on gridCells[i]; the counting,
    /// explanation and hint outlines all index into it.
    /// </summary>
    private List<GameObject> snowballs = new List<GameObject>();
    /// <summary>
    /// Number of balls already counted aloud in show_numbers_3.
    /// </summary>
    private int currentSnowballNumber;
    /// <summary>
    /// Colour saved before a number sprite is painted red, so that a later step can restore it.
    /// </summary>
    private Color lastNumberColor;
    private bool startSpeechPlayed = false;
    /// <summary>
    /// Outline objects currently on screen. Several blocks test its Count so that each group of
    /// three is added only once.
    /// </summary>
    private List<GameObject> abrises = new List<GameObject>();
    private GameObject currentGlow;
    /// <summary>
    /// Total that the hint walk counts up to, 6 or 9; it also picks the answer state the walk
    /// returns to.
    /// </summary>
    private int current_hint = 6;
    private int hint_counter = 0;
    /// <summary>
    /// Ball being named by the hint walk; it is 0 when no walk is running, which count6Hint and
    /// count9Hint use as their guard.
    /// </summary>
    private int current_snow = 0;

    /// <summary>
    /// True until the first reward is given; it chooses both the reward kind and the state that
    /// follows the reward.
    /// </summary>
    private bool reward_6 = true;
    /// <summary>
    /// Outline of the ball the hint walk is currently naming, destroyed when that step ends.
    /// </summary>
    private GameObject current_hint_abris = null;

	/// <summary>
	/// Fits the camera's orthographic size to the scene's width, centres the camera vertically and
	/// puts the arrow over the first cell, then queues every state this activity runs.
	/// </summary>
	private void Start () {
        nativeInput = GetComponent<native_keyboard>();
        var bounds = parallaxer.getObjectBounds(sceneObject, true);
        sceneObject.transform.position = new Vector3(Camera.main.transform.position.x,0);
        Camera.main.orthographicSize = camera_utils.getCameraOrthographicSizeByWidth(bounds.size.x);
        Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, 0, Camera.main.transform.position.z);
        sceneObject.SetActive(true);
        arrowObject.transform.position = gridCells[0].transform.position + arrowDelta;
        // For i from 1 to 9 this queues wait_snow_i and move_snow_i, plus show_numbers_i after
        // every third; for example, i = 3 adds wait_snow_3, move_snow_3 and show_numbers_3. The
        // queue ends with reward and dummy.
        for (int i = 1; i < 10; i++) {
            states.addState("wait_snow_" + i);
            states.addState("move_snow_" + i);
            if (i%3 == 0) {
                states.addState("show_numbers_" + i);
            }
        }
        states.addState("reward");
        states.addState("dummy");
        // x = camera x + half the view width + half the ball width, so a new ball starts fully out
        // of view on the right.
        spawnPos = new Vector3(Camera.main.transform.position.x + camera_utils.getCameraWidth() * 0.5f + ballPrefab.renderer.bounds.size.x * 0.5f, Camera.main.transform.position.y, ballPrefab.transform.position.z); 
	}

    /// <summary>
    /// Arrival test for a ball moving left from spawnPos: it turns true once the target's x is
    /// greater than the ball's, meaning the ball has passed the cell's x. The y coordinate is not
    /// compared.
    /// </summary>
    private bool isNear(Vector3 a, Vector3 b) {
        return b.x > a.x;
    }

    /// <summary>
    /// Starts a spoken hint that counts the balls up to six. It does nothing while a walk is
    /// already running (current_snow above 0), and otherwise inserts a hint_0 state and jumps to it
    /// at once.
    /// </summary>
    void count6Hint(){
        if(current_snow > 0){
            return;
        }

        current_hint = 6;

        GetComponent<visual_manager>().play("hint_snowballs");
        states.insertState("hint_0_" + hint_counter.ToString());
        states.nextState(true);
    }

    /// <summary>
    /// Same as count6Hint, but the walk counts to nine and returns to number_9_7 afterwards.
    /// </summary>
    void count9Hint(){
        if(current_snow > 0){
            return;
        }
        current_hint = 9;

        GetComponent<visual_manager>().play("hint_snowballs");
        states.insertState("hint_0_" + hint_counter.ToString());
        states.nextState(true);
    }
	/// <summary>
	/// Each frame advances the state time, then tests the current state name against every block in
	/// order. Blocks without a return let a state reached by nextState be handled by a later block
	/// in the same frame.
	/// </summary>
	private void Update () {
        // The opening prompt plays on the first frame only.
        if (!startSpeechPlayed) {
            GetComponent<visual_manager>().play("touch_snow");
            startSpeechPlayed = true;
        }
        states.updateTime(Time.deltaTime);
        // The queue is exhausted: the grid is hidden, the snowballs are destroyed and control
        // passes to the choose activity.
        if (states.noStates()) {
            gridObject.SetActive(false);
            foreach (var snball in snowballs) {
                Destroy(snball);
            }
            this.enabled = false;
            GetComponent<theme11_activity23_choose>().enabled = true;
            return;
        }
        // dummy is the state the last explanation jumps to; it is passed straight through so that
        // the queue can run out.
        if (states.stateName() == "dummy") {
            states.nextState(true);
            return;
        }
        // The first frame queues the first hints step behind this one; the state ends when the
        // hint_snowballs speech stops.
        if (states.stateName().StartsWith("hint_0")) {
            if (states.firstPass()) {
                states.insertState("hints_1_" + hint_counter.ToString());
            }
            states.nextState(!GetComponent<visual_manager>().isPlaying("hint_snowballs"));
        }

        // Each hints state names one more ball: current_snow goes 1, 2, ..., that number is
        // played, and snowballs[current_snow - 1] is outlined. With current_hint 6, the seventh
        // step sees 7 > 6, resets current_snow to 0 and jumps back to number_6_4 to wait for the
        // answer again.
        if (states.stateName().StartsWith("hints")) {
            if (states.firstPass()) {
                current_snow = current_snow+1;
                if(current_snow > current_hint){
                    current_snow = 0;

                    if(current_hint == 6){
                        states.moveTo("number_6_4");
                    }

                    if(current_hint == 9){
                        states.moveTo("number_9_7");
                    }
                    // The return stops this jump from falling through to the later blocks in this
                    // frame.
                    return;
                }
                GetComponent<visual_manager>().play(current_snow.ToString());
                // Queues the next step of the walk behind this one.
                states.insertState("hints_" + (current_snow+1) + " " + hint_counter.ToString());
                current_hint_abris = Instantiate(abrisPrefab, snowballs[current_snow - 1].transform.position, Quaternion.identity) as GameObject;
            }
            // Moves on once no clip is playing, removing this ball's outline.
            if(!GetComponent<visual_manager>().isPlaying(null)){
                Destroy(current_hint_abris);
                states.nextState(true);
            }
                
        }
        // Gives Game_22_1 after the six total and Game_22_2 after nine. It then waits until the
        // reward display has ended before jumping to that total's explanation, and clears reward_6
        // after the first reward.
        if (states.stateName() == "reward") {
            if (states.firstPass()) {
                if (reward_6) {
                    rewards_system.GetInstance().Reward(reward_enum.Game_22_1);
                } else {
                    rewards_system.GetInstance().Reward(reward_enum.Game_22_2);
                }
            }
            if (!rewards_system.GetInstance().IsPlayerRewardingNow()) {
                if(reward_6){
                    states.moveTo("number_6_5");
                    reward_6 = false;
                }
                else{
                    states.moveTo("number_9_8");
                }
            }
            return;
        }
        // Digit at the end of the state name; for example, move_snow_4 gives 4, which wait_snow
        // and move_snow use as a 1-based cell number. dummy and reward return above, so the names
        // that reach this line end in a digit.
        var snowIndex = int.Parse(new string(states.stateName()[states.stateName().Length - 1], 1));
        if (states.stateName().StartsWith("wait_snow")) {
            if (states.firstPass()) {
            }
            // Only a tap on the expected cell, gridCells[snowIndex - 1], hides the arrow and moves
            // on; taps anywhere else are ignored.
            if (Input.GetMouseButtonDown(0)) {
                Vector3 mP = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Collider2D hit = Physics2D.OverlapPoint(new Vector2(mP.x, mP.y));
                if (hit != null && hit.gameObject == gridCells[snowIndex - 1]) {
                    arrowObject.SetActive(false);
                    states.nextState(true);
                }
            }
        }
        if (states.stateName().StartsWith("move_snow")) {
            if (states.firstPass()) {
                // Exactly one ball is spawned per move_snow state, and it is always the last entry
                // in snowballs.
                snowballs.Add(Instantiate(ballPrefab, spawnPos, Quaternion.identity) as GameObject);
            }
            // Steps along the fixed direction from spawnPos to the cell at moveSpeedInMeters per
            // second, while the ball spins 360 degrees per second.
            var move = (gridCells[snowIndex - 1].transform.position - spawnPos).normalized * moveSpeedInMeters * Time.deltaTime;
            snowballs[snowballs.Count - 1].transform.position += move;
            snowballs[snowballs.Count - 1].transform.Rotate(Vector3.forward,360 * Time.deltaTime);
            if (isNear(snowballs[snowballs.Count - 1].transform.position, 
                       gridCells[snowIndex - 1].transform.position)) {
                // After move_snow_4, the arrow goes to gridCells[4], the fifth cell; the ninth
                // ball leaves the arrow hidden.
                if (snowIndex < 9) {
                    arrowObject.SetActive(true);
                    arrowObject.transform.position = gridCells[snowIndex].transform.position + arrowDelta;
                }
                states.nextState(true);
            }
        }
        #region three
        // Counts the first three balls after the how_much prompt. With waitDuration 1, the numbers
        // 1, 2 and 3 are played and outlined once more than 1, 2 and 3 seconds have passed with no
        // clip playing; past 4 seconds, the count reaches 4 and number_3_1 is queued.
        if (states.stateName() == "show_numbers_3") {
            if (states.firstPass()) {
                arrowObject.SetActive(false);
                GetComponent<visual_manager>().play("how_much");
                currentSnowballNumber = 0;
            }
            if (states.stateTime() / waitDuration > currentSnowballNumber + 1 && !GetComponent<visual_manager>().isPlaying()) {
                currentSnowballNumber += 1;
                if (currentSnowballNumber > 3) {
                    states.insertState("number_3_1");
                    states.nextState(true);
                }
                else {
                    GetComponent<visual_manager>().play(currentSnowballNumber.ToString());
                    abrises.Add(Instantiate(abrisPrefab,snowballs[currentSnowballNumber - 1].transform.position,Quaternion.identity) as GameObject);
                }
            }
        }

        #region one
        // Paints numberOne red, saving its colour for number_3_4, and holds for the length of
        // its_one.
        if (states.stateName() == "number_3_1") {
            if (states.firstPass()) {
                lastNumberColor = numberOne.GetComponent<SpriteRenderer>().color;
                numberOne.GetComponent<SpriteRenderer>().color = Color.red;
                GetComponent<visual_manager>().play("its_one");
                states.insertState("number_3_2");
            }
            states.checkStateTime(GetComponent<visual_manager>().length("its_one"));
        }
        // Clears the outlines left by the counting, then at half of times_three outlines the first
        // three balls again; the Count check keeps this to one group.
        if (states.stateName() == "number_3_2") {
            if (states.firstPass()) {
                GetComponent<visual_manager>().play("times_three");
                states.insertState("number_3_3");
                foreach (var abr in abrises) {
                    Destroy(abr);
                }
                abrises.Clear();
            }
            if (states.stateTime() > 0.5f * GetComponent<visual_manager>().length("times_three") &&
                abrises.Count == 0) {
                for (int i = 0; i < 3; i++) {
                    abrises.Add(Instantiate(abrisPrefab,snowballs[i].transform.position,Quaternion.identity) as GameObject);
                }
            }
            states.checkStateTime(GetComponent<visual_manager>().length("times_three"));
        }
        // Shows the first answer box and moves on halfway through is_three.
        if (states.stateName() == "number_3_3") {
            if (states.firstPass()) {
                GetComponent<visual_manager>().play("is_three");
                answerBlockOne.SetActive(true);
                states.insertState("number_3_4");
            }
            states.checkStateTime(GetComponent<visual_manager>().length("is_three") * 0.5f);
        }
        // After waitDuration, clears the outlines, restores numberOne and shows the arrow again,
        // which move_snow_3 has already placed over the fourth cell.
        if (states.stateName() == "number_3_4") {
            if (states.firstPass()) {
                
            }
            if (states.stateTime() > waitDuration) {
                foreach (var abr in abrises) {
                    Destroy(abr);
                }
                abrises.Clear();
                numberOne.GetComponent<SpriteRenderer>().color = lastNumberColor;
                states.nextState(true);
                arrowObject.SetActive(true);
            }
        }
        #endregion
        #endregion

        // Hides the arrow that move_snow_6 left over the seventh cell, then starts the six
        // explanation.
        if (states.stateName() == "show_numbers_6") {
            if (states.firstPass()) {
                arrowObject.SetActive(false);
                GetComponent<visual_manager>().play("how_now");
                states.insertState("number_6_1");
            }
            states.checkStateTime(GetComponent<visual_manager>().length("how_now"));
        }
        #region six
        // Outlines balls 0 to 2 while three_here plays.
        if (states.stateName() == "number_6_1") {
            if (states.firstPass()) {
                for (int i = 0; i < 3; i++) {
                    abrises.Add(Instantiate(abrisPrefab,snowballs[i].transform.position,Quaternion.identity) as GameObject);
                }
                GetComponent<visual_manager>().play("three_here");
                states.insertState("number_6_2");
            }
            states.checkStateTime(GetComponent<visual_manager>().length("three_here"));
        }
        // Swaps the outlines over to balls 3 to 5 while and_three_here plays.
        if (states.stateName() == "number_6_2") {
            if (states.firstPass()) {
                foreach (var abr in abrises) {
                    Destroy(abr);
                }
                abrises.Clear();
                for (int i = 3; i < 6; i++) {
                    abrises.Add(Instantiate(abrisPrefab,snowballs[i].transform.position,Quaternion.identity) as GameObject);
                }
                GetComponent<visual_manager>().play("and_three_here");
                states.insertState("number_6_3");
            }
            states.checkStateTime(GetComponent<visual_manager>().length("and_three_here"));
        }
        if (states.stateName() == "number_6_3") {
            if (states.firstPass()) {
                foreach (var abr in abrises) {
                    Destroy(abr);
                }
                abrises.Clear();
                // The colour saved here from numberOne is the one number_6_8 gives to numberTwo
                // after painting it red.
                lastNumberColor = numberOne.GetComponent<SpriteRenderer>().color;
                answerBlockTwo.SetActive(true);
                GetComponent<visual_manager>().play("how_alltogether");
                states.insertState("number_6_4");
            }
            states.checkStateTime(GetComponent<visual_manager>().length("how_alltogether"));
        }
        // Waits for the total six to be typed into answerBlockTwo. The first pass builds the input
        // helper, plays type_answer unless an incorrect prompt is still going, puts a glow on
        // numberSix and registers count_6Hint.
        if (states.stateName() == "number_6_4") {
            if (states.firstPass()) {
                inputUtil = new native_input_utils(nativeInput, answerBlockTwo.collider2D, 1);
                if (!GetComponent<visual_manager>().isPlaying("incorrect_snowballs2") 
                    && !GetComponent<visual_manager>().isPlaying("incorrect_snowballs1")) {
                    GetComponent<visual_manager>().play("type_answer");
                }
                currentGlow = Instantiate(resultGlowPrefab, numberSix.transform.position, Quaternion.identity) as GameObject;
                hint_system.SetHints(new AbstractHint[]{count_6Hint});
            }
            // -1 means no number was read this frame, so neither wrong-answer branch fires.
            var number = -1;
            // On 6, the hints are cleared, the box colour is restored and numberSix is shown. The
            // glow's alpha_blink is replaced by one set to a single blink, and the state jumps to
            // reward with number_6_5 queued behind it.
            if (inputUtil.inputActive(false) && inputUtil.checkEnteredNumber(6, out number)) {
                hint_system.ClearHints();
                answerBlockTwo.GetComponent<SpriteRenderer>().color = answerBoxOriginalColor;
                numberSix.SetActive(true);
                Destroy(currentGlow.GetComponent<alpha_blink>());
                var blink = currentGlow.AddComponent<alpha_blink>();
                blink.times = 1;
                blink.disappearOnDisable = true;
                blink.enabled = true;
                states.insertState("number_6_5");
                states.moveTo("reward");
            }
            // A wrong answer re-enters this state so that its first-pass setup runs again: a value
            // above 6 plays incorrect_snowballs2, and 0 to 5 plays incorrect_snowballs1. A
            // cancelled entry also restarts the state.
            if (number > 6) {
                GetComponent<visual_manager>().play("incorrect_snowballs2");
                states.moveTo(states.stateName());
            }
            else if (number < 6 && number >= 0) {
                GetComponent<visual_manager>().play("incorrect_snowballs1");
                states.moveTo(states.stateName());
            }
            if (inputUtil.cancelled()) {
                states.moveTo(states.stateName());
            }
        }
        // Explains six as three and three. At a third of the clip it outlines balls 0 to 2; at two
        // thirds it outlines 3 to 5 and hides the first group (abrises[0..2]); at the end it
        // clears everything. The Count checks for 0 and 3 make each group appear only once.
        if (states.stateName() == "number_6_5") {
            if (states.firstPass()) {
                GetComponent<visual_manager>().play("three_and_three");
                states.insertState("number_6_6");
            }
            if (states.stateTime() > 0.33f * GetComponent<visual_manager>().length("three_and_three") && abrises.Count == 0) {
                for (int i = 0; i < 3; i++) {
                    abrises.Add(Instantiate(abrisPrefab,snowballs[i].transform.position,Quaternion.identity) as GameObject);
                }
            }
            if (states.stateTime() > 0.66f * GetComponent<visual_manager>().length("three_and_three") && abrises.Count == 3) {
                for (int i = 3; i < 6; i++) {
                    abrises.Add(Instantiate(abrisPrefab,snowballs[i].transform.position,Quaternion.identity) as GameObject);
                    abrises[i-3].SetActive(false);
                }
            }
            if (states.stateTime() > GetComponent<visual_manager>().length("three_and_three")) {
                foreach (var abr in abrises) {
                    Destroy(abr);
                }
                abrises.Clear();
                states.nextState(true);
                return;
            }
        }
        // numberTwo stays red while or_say plays.
        if (states.stateName() == "number_6_6") {
            if (states.firstPass()) {
                GetComponent<visual_manager>().play("or_say");
                numberTwo.GetComponent<SpriteRenderer>().color = Color.red;
                states.insertState("number_6_7");
            }
            states.checkStateTime(GetComponent<visual_manager>().length("or_say"));
        }
        // Outlines the second group of three while times_three plays.
        if (states.stateName() == "number_6_7") {
            if (states.firstPass()) {
                GetComponent<visual_manager>().play("times_three");
                for (int i = 3; i < 6; i++) {
                    abrises.Add(Instantiate(abrisPrefab,snowballs[i].transform.position,Quaternion.identity) as GameObject);
                }
                states.insertState("number_6_8");
            }
            states.checkStateTime(GetComponent<visual_manager>().length("times_three"));
        }
        // Restores numberTwo and clears the outlines. Once six_snowballs ends, it puts the arrow
        // over gridCells[6] and jumps straight to wait_snow_7.
        if (states.stateName() == "number_6_8") {
            if (states.firstPass()) {
                GetComponent<visual_manager>().play("six_snowballs");
                numberTwo.GetComponent<SpriteRenderer>().color = lastNumberColor;
                foreach (var abr in abrises) {
                    Destroy(abr);
                }
                abrises.Clear();
            }
            if (states.stateTime() > GetComponent<visual_manager>().length("six_snowballs")) {
                arrowObject.SetActive(true);
                arrowObject.transform.position = gridCells[6].transform.position + arrowDelta;
                states.moveTo("wait_snow_7");
            }
        }
        #endregion
        // Starts the nine explanation after how_now.
        if (states.stateName() == "show_numbers_9") {
            if (states.firstPass()) {
                GetComponent<visual_manager>().play("how_now");
                states.insertState("number_9_1");
            }
            states.checkStateTime(GetComponent<visual_manager>().length("how_now"));
        }
        #region nine
        // Counts nine as three plus three plus three, adding one outlined group per clip: balls 0
        // to 2, then 3 to 5, then 6 to 8.
        if (states.stateName() == "number_9_1") {
            if (states.firstPass()) {
                GetComponent<visual_manager>().play("3");
                states.insertState("number_9_2");
                for (int i = 0; i < 3; i++) {
                    abrises.Add(Instantiate(abrisPrefab,snowballs[i].transform.position,Quaternion.identity) as GameObject);
                }
            }
            states.checkStateTime(GetComponent<visual_manager>().length("3"));
        }
        if (states.stateName() == "number_9_2") {
            if (states.firstPass()) {
                GetComponent<visual_manager>().play("plus_three");
                states.insertState("number_9_3");
                for (int i = 3; i < 6; i++) {
                    abrises.Add(Instantiate(abrisPrefab,snowballs[i].transform.position,Quaternion.identity) as GameObject);
                }
            }
            states.checkStateTime(GetComponent<visual_manager>().length("plus_three"));
        }
        if (states.stateName() == "number_9_3") {
            if (states.firstPass()) {
                GetComponent<visual_manager>().play("plus_three");
                states.insertState("number_9_4");
                for (int i = 6; i < 9; i++) {
                    abrises.Add(Instantiate(abrisPrefab,snowballs[i].transform.position,Quaternion.identity) as GameObject);
                }
            }
            states.checkStateTime(GetComponent<visual_manager>().length("plus_three"));
        }
        // Paints numberThree red, shows the third answer box and clears the nine outlines.
        if (states.stateName() == "number_9_4") {
            if (states.firstPass()) {
                lastNumberColor = numberThree.GetComponent<SpriteRenderer>().color;
                numberThree.GetComponent<SpriteRenderer>().color = Color.red;
                answerBlockThree.SetActive(true);
                GetComponent<visual_manager>().play("or_three");
                states.insertState("number_9_5");
                foreach (var abr in abrises) {
                    Destroy(abr);
                }
                abrises.Clear();
            }
            states.checkStateTime(GetComponent<visual_manager>().length("or_three"));
        }
        // Outlines the last group of three while times_three plays.
        if (states.stateName() == "number_9_5") {
            if (states.firstPass()) {
                GetComponent<visual_manager>().play("times_three");
                states.insertState("number_9_6");
                for (int i = 6; i < 9; i++) {
                    abrises.Add(Instantiate(abrisPrefab,snowballs[i].transform.position,Quaternion.identity) as GameObject);
                }
            }
            states.checkStateTime(GetComponent<visual_manager>().length("times_three"));
        }
        if (states.stateName() == "number_9_6") {
            if (states.firstPass()) {
                GetComponent<visual_manager>().play("how_that");
                states.insertState("number_9_7");
            }
            states.checkStateTime(GetComponent<visual_manager>().length("how_that"));
        }
        // Answer step for nine, built like number_6_4: it restores numberThree and clears the
        // outlines, and on 9 goes to reward with number_9_8 queued. The hint walk for nine returns
        // here.
        if (states.stateName() == "number_9_7") {
            if (states.firstPass()) {
                numberThree.GetComponent<SpriteRenderer>().color = lastNumberColor;
                foreach (var abr in abrises) {
                    Destroy(abr);
                }
                abrises.Clear();
                inputUtil = new native_input_utils(nativeInput, answerBlockThree.collider2D, 1);
                if (!GetComponent<visual_manager>().isPlaying("incorrect_snowballs1")) {
                    GetComponent<visual_manager>().play("type_answer");
                }
                currentGlow = Instantiate(resultGlowPrefab, numberNine.transform.position, Quaternion.identity) as GameObject;
                hint_system.SetHints(new AbstractHint[]{count_9Hint});
            }
            var number = -1;
            if (inputUtil.inputActive(false) && inputUtil.checkEnteredNumber(9, out number)) {
                hint_system.ClearHints();
                answerBlockThree.GetComponent<SpriteRenderer>().color = answerBoxOriginalColor;
                numberNine.SetActive(true);
                Destroy(currentGlow.GetComponent<alpha_blink>());
                var blink = currentGlow.AddComponent<alpha_blink>();
                blink.times = 1;
                blink.disappearOnDisable = true;
                blink.enabled = true;
                states.insertState("number_9_8");
                states.moveTo("reward");
            }
            // An answer from 0 to 8 plays incorrect_snowballs1 and re-enters the state; a
            // cancelled entry also restarts it.
            if (number < 9 && number >= 0) {
                GetComponent<visual_manager>().play("incorrect_snowballs1");
                states.moveTo(states.stateName());
            }
            if (inputUtil.cancelled()) {
                states.moveTo(states.stateName());
            }
        }
        // Outlines all nine balls in three steps at 20%, 50% and 70% of all_counted, each guarded
        // by a Count of 0, 3 or 6. It then clears the outlines and jumps to dummy.
        if (states.stateName() == "number_9_8") {
            if (states.firstPass()) {
                GetComponent<visual_manager>().play("all_counted");
            }
            if (states.stateTime() > 0.2f * GetComponent<visual_manager>().length("all_counted") && abrises.Count == 0) {
                for (int i = 0; i < 3; i++) {
                    abrises.Add(Instantiate(abrisPrefab,snowballs[i].transform.position,Quaternion.identity) as GameObject);
                }
            }
            if (states.stateTime() > 0.5f * GetComponent<visual_manager>().length("all_counted") && abrises.Count == 3) {
                for (int i = 3; i < 6; i++) {
                    abrises.Add(Instantiate(abrisPrefab,snowballs[i].transform.position,Quaternion.identity) as GameObject);
                }
            }
            if (states.stateTime() > 0.7f * GetComponent<visual_manager>().length("all_counted") && abrises.Count == 6) {
                for (int i = 6; i < 9; i++) {
                    abrises.Add(Instantiate(abrisPrefab,snowballs[i].transform.position,Quaternion.identity) as GameObject);
                }
            }
            if (states.stateTime() > GetComponent<visual_manager>().length("all_counted")) {
                foreach (var abr in abrises) {
                    Destroy(abr);
                }
                abrises.Clear();
                states.moveTo("dummy");
            }
        }
        #endregion
    }
}
