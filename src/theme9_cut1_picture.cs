using UnityEngine;

/// <summary>
/// Shows sceneObject for waitDuration seconds, then hides it, shows visualBoundsObject and hands
/// control to nextComponent.
/// </summary>
public class theme9_cut1_picture : MonoBehaviour {
    public float waitDuration;
    public GameObject sceneObject;
    public GameObject visualBoundsObject;
    public MonoBehaviour nextComponent;

    private state_processor states;

    // Use this for initialization
    void Start() {
        sceneObject.SetActive(true);

        states = new state_processor();
        states.addState("WAIT");
    }

    // Update is called once per frame
    void Update() {
        states.updateTime(Time.deltaTime);

        if (states.noStates()) {
            sceneObject.SetActive(false);
            this.enabled = false;

            visualBoundsObject.SetActive(true);

            // nextComponent is optional; when it is unset the chain simply ends here.
            if (nextComponent) {
                nextComponent.enabled = true;
            }//end if

            return;
        }//end if

        if (states.stateName() == "WAIT") {
            if (states.stateTime() > waitDuration) {
                states.nextState(true);
            }//end if
        }//end if
    }//end function

}//end class
