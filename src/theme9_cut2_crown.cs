/*
 * Plays a crown cut-scene as five timed states, each lasting at least waitDuration. The stars
 * light up, the star points fade out, a wire crown appears and fades, and then the full crown
 * appears. Start moves the parent object under the stars object. When the states run out, the
 * component disables itself, destroys parent and enables nextComponent if one is set.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class theme9_cut2_crown : MonoBehaviour {
    private List<GameObject> points;
    public Vector3 pointScale;
    public GameObject parent;

    public GameObject crownStars;
    public GameObject wireCrown;
    public GameObject fullCrown;

    public float waitDuration;
    public MonoBehaviour nextComponent;

    public GameObject stars;
    public string starsTrigger;

    public Vector3 gameStarsPosition;

    private state_processor states;

    private void __I_AM_IOS_LINQ_HACK_FUNC() {
        var test = new List<int>();
    }

    // Use this for initialization
    void Start() {
        Camera.main.transform.position = new Vector3(0.0f, 0.0f, Camera.main.transform.position.z);

        states = new state_processor();
        states.addState("SHOW_STARS");
        states.addState("SHOW_POINTS");
        states.addState("POINTS_DISAPPEAR");
        states.addState("SHOW_WIRE");
        states.addState("SHOW_FULL");

        // The offset is applied before reparenting because setting transform.parent keeps the
        // world position, so the new parent does not undo the shift.
        parent.SetActive(true);
        parent.transform.position -= gameStarsPosition;
        parent.transform.parent = stars.transform;
    }

    // Update is called once per frame
    void Update() {
        states.updateTime(Time.deltaTime);

        if (states.noStates()) {
            this.enabled = false;
            Destroy(parent);

            if (nextComponent) {
                nextComponent.enabled = true;
            }//end if

            return;
        }//end if

        if (states.stateName() == "SHOW_STARS") {
            if (states.firstPass()) {
                this.GetComponent<visual_manager>().play("look_crown", 0.0f, float.MaxValue);
                stars.GetComponent<Animator>().SetTrigger(starsTrigger);
                crownStars.SetActive(true);
            }

            // Example: a 4 s look_crown clip and a waitDuration of 2 give max(3, 2) = 3 s.
            if (states.stateTime() > Mathf.Max(this.GetComponent<visual_manager>().length("look_crown") * 0.75f, waitDuration)) {
                states.nextState(true);
            }//end if 
        }//end if

        if (states.stateName() == "SHOW_POINTS") {
            states.firstPass();

            if (states.stateTime() > waitDuration) {
                // The wire crown is switched on at the end of SHOW_POINTS, so its appear_object
                // runs while the points fade in POINTS_DISAPPEAR.
                wireCrown.SetActive(true);
                wireCrown.GetComponent<appear_object>().enabled = true;
                states.nextState(true);
            }//end if
        }//end if

        if (states.stateName() == "POINTS_DISAPPEAR") {
            // Fades from white to transparent black over waitDuration; Color.Lerp clamps t at 1,
            // so later frames stay transparent. Halfway through, t is 0.5, which gives (0.5, 0.5,
            // 0.5, 0.5).
            crownStars.renderer.material.color = Color.Lerp(Color.white, new Color(0.0f, 0.0f, 0.0f, 0.0f), states.stateTime() / waitDuration);

            if (states.stateTime() > waitDuration) {
                crownStars.SetActive(false);
                states.nextState(true);
            }//end if
        }//end if

        if (states.stateName() == "SHOW_WIRE") {
            if (states.stateTime() > waitDuration) {
                // The wire crown's disappear_object is enabled just as SHOW_FULL starts bringing
                // in the full crown.
                wireCrown.GetComponent<disappear_object>().enabled = true;
                states.nextState(true);
            }//end if
        }//end if

        if (states.stateName() == "SHOW_FULL") {
            if (states.firstPass()) {
                fullCrown.SetActive(true);
                fullCrown.GetComponent<appear_object>().enabled = true;
            }

            if (states.stateTime() > waitDuration) {
                states.nextState(true);
            }//end if
        }//end if

    }//end function

}//end class
