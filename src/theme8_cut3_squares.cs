/*
 * Plays a cut-scene of squares as nine states, then requests the load of gf_theme9 queued in
 * Start. The first four states switch between the small centre squares and the green centre while
 * visual_manager clips play. The next four turn and move redSide once every betweenChangesDuration
 * seconds, and the last plays the closing text clip. A numeric check on the state number drives
 * the redSide steps, so the order of the addState calls matters.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class theme8_cut3_squares : MonoBehaviour {
    public GameObject textObject;

    public GameObject greenCentre;
    public List<GameObject> smallCenterSquares = new List<GameObject>();

    public GameObject redSide;
    public float betweenChangesDuration;
    public Vector3[] redSidePositions;

    private state_processor states;

    // Use this for initialization
    void Start() {
        scene_event_dispatcher.SetupNextSceneLoad("gf_theme9", -1.0f, false);

        states = new state_processor();
        states.addState("SHOW_SMALL");
        states.addState("SHOW_LARGE");
        states.addState("SHOW_SMALL_2");
        states.addState("SHOW_LARGE_2");
        states.addState("SHOW_LEFT");
        states.addState("SHOW_UP");
        states.addState("SHOW_RIGHT");
        states.addState("SHOW_DOWN");
        states.addState("TEXT_FINAL");
    }

    // Update is called once per frame
    void Update() {
        states.updateTime(Time.deltaTime);

        if (states.noStates()) {
            this.enabled = false;
            scene_event_dispatcher.RequestSceneChange();
            return;
        }

        if (states.stateName() == "SHOW_SMALL") {
            if (states.firstPass()) {
                this.GetComponent<visual_manager>().play("small_centre", 0.0f, float.MaxValue);
            }

            if (!this.GetComponent<visual_manager>().isPlaying()) {
                states.nextState(true);
            }//end if

        }//end if

        if (states.stateName() == "SHOW_LARGE") {
            if (states.firstPass()) {
                greenCentre.SetActive(true);
                this.GetComponent<visual_manager>().play("large_centre", 0.0f, 3.0f);
            }

            // When the clip ends, both the green centre and the small squares are hidden;
            // SHOW_SMALL_2 then brings the small ones back.
            if (!this.GetComponent<visual_manager>().isPlaying()) {
                greenCentre.SetActive(false);
                foreach (GameObject smallCenterSquare in smallCenterSquares) {
                    smallCenterSquare.SetActive(false);
                }//end foreach
                states.nextState(true);
            }

        }//end if

        if (states.stateName() == "SHOW_SMALL_2") {
            if (states.firstPass()) {
                this.GetComponent<visual_manager>().play("large_centre", 10.0f, float.MaxValue);
                foreach (GameObject smallCenterSquare in smallCenterSquares) {
                    smallCenterSquare.SetActive(true);
                }//end foreach
            }

            // This state leaves after a fixed 1.5 s via checkStateTime, and SHOW_LARGE_2 then
            // waits for the clip started here to stop.
            states.checkStateTime(1.50f);

        }//end if

        if (states.stateName() == "SHOW_LARGE_2") {
            if (states.firstPass()) {
                greenCentre.SetActive(true);
            }

            if (!this.GetComponent<visual_manager>().isPlaying()) {
                redSide.SetActive(true);
                states.nextState(true);
                // play is called after nextState, so two_rows starts as the first redSide step
                // begins.
                this.GetComponent<visual_manager>().play("two_rows", 0.0f, float.MaxValue);
            }

        }//end if

        // Numbers 4 to 7 are the four direction states if numbering follows the addState order
        // from zero. Example: in state 5, redSide turns -90 degrees about the origin, its y scale
        // flips sign and it moves to redSidePositions[1]. State 7 only advances, so three
        // positions are read.
        if (states.stateNumber() > 3 && states.stateNumber() < 8 && states.stateTime() > betweenChangesDuration) {
            if (states.stateNumber() < 7) {
                redSide.transform.RotateAround(Vector3.zero, Vector3.forward, -90.0f);
                Vector3 tempScale = redSide.transform.localScale;
                tempScale.y = -1.0f * tempScale.y;
                redSide.transform.localScale = tempScale;
                redSide.transform.position = redSidePositions[states.stateNumber() - 4];
            }

            states.nextState(true);
        }//end if

        if (states.stateName() == "TEXT_FINAL") {
            if (states.firstPass()) {
                this.GetComponent<visual_manager>().play("lets_sit", 0.0f, float.MaxValue);
            }

            // Waits for the longer of the two: betweenChangesDuration 2 and a 3.5 s clip give 3.5
            // s.
            if (states.stateTime() > Mathf.Max(betweenChangesDuration, this.GetComponent<visual_manager>().length("lets_sit"))) {
                states.nextState(true);
            }//end if

        }//end if

    }//end function

}//end class
