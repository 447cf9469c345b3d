/*
 * Runs a single choice question. A tap on correctAnswer leads to a reward, while a tap on any
 * object in wrongAnswers plays try_again and returns to waiting. States run wait_touch, then
 * wait_text, then reward; once none remain, the choose scene is hidden and
 * theme11_activity24_creating_snowman is enabled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class theme11_activity23_choose : MonoBehaviour {
    public GameObject chooseScene;
    public GameObject textObject;
    public GameObject correctAnswer;
    public float textDuration;
    [SerializeField]
    private List<GameObject> wrongAnswers;

    private state_processor states = new state_processor();
    /// <summary>
    /// Set by a correct tap; wait_text reads it to decide between going on to reward and going back
    /// to wait_touch.
    /// </summary>
    private bool choiceOk;
    private bool startSpeech;

    private void Start () {
        chooseScene.SetActive(true);
        states.addState("wait_touch");
        states.addState("wait_text");
        states.addState("reward");
	}
	
	// Update is called once per frame
	private void Update () {
        if (!startSpeech) {
            GetComponent<visual_manager>().play("choose");
            startSpeech = true;
        }
        states.updateTime(Time.deltaTime);
        if (states.noStates()) {
            this.enabled = false;
            chooseScene.SetActive(false);
            GetComponent<theme11_activity24_creating_snowman>().enabled = true;
            return;
        }
        // Reached after any accepted tap; prevState sends a wrong choice back to wait_touch for
        // another try.
        if (states.stateName() == "wait_text") {
            if (choiceOk) {
                states.nextState(true);
            }
            else {
                states.prevState();
            }
        }
        // Taps on objects that are neither the correct answer nor in wrongAnswers are ignored.
        if (Input.GetMouseButtonDown(0) && states.stateName() == "wait_touch") {
            var mP = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            var hit = Physics2D.OverlapPoint(new Vector2(mP.x, mP.y));
            if (hit != null) {
                if (hit.gameObject == correctAnswer) {
                    choiceOk = true;
                    states.nextState(true);
                }
                else if (wrongAnswers.IndexOf(hit.gameObject) != -1) {
                    GetComponent<visual_manager>().play("try_again");
                    states.nextState(true);
                }
            }
        }
        // Stops the current speech, gives Game_23 and advances once the reward display has ended.
        if (states.stateName() == "reward") {
            if (states.firstPass()) {
                GetComponent<visual_manager>().stop();
                rewards_system.GetInstance().Reward(reward_enum.Game_23);
            }
            if(!rewards_system.GetInstance().IsPlayerRewardingNow()) {
                states.nextState(true);
            }
        }
    }
}
