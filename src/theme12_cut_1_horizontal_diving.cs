/*
 * Plays a scripted dive cut scene as an ordered chain of states: the mouse looks at the horizon,
 * then come the horizontal and vertical line clips, then the turn and the jump. Update ticks the
 * state_processor each frame. Each block checks the current state name, does its setup on the
 * first pass, then hands a time limit or a clip-finished test back to the processor.
 * cameraMoveDistance is computed in wait_line and reused in show_vertical, so the ground scene
 * lines up with the raised camera. When the list runs out, the dive scene is hidden,
 * theme12_activity25_swim_spy is enabled and this component disables itself.
 */
using UnityEngine;

public class theme12_cut_1_horizontal_diving : MonoBehaviour
{
    public GameObject diveScene;
    public GameObject mouseLooking;
    public GameObject mouseShowing;
    public GameObject mouseShowingHand;
    public GameObject mouseTurning;
    public GameObject mouseJumping;
    public GameObject chedderBag;
    public GameObject groundScene;
    public GameObject horizontScene;
    public GameObject redLineObject;
    public GameObject redVerticalLine;
    public GameObject textObject;
    public float waitDuration;
    public float turnDuration;
    public float jumpDuration;
    public float stopMoveJumpTime;
    public Vector2 jumpSpeed;
    float cameraMoveDistance;
    float cameraMoveDuration = 1;

    bool splash_effect = false;

    state_processor states = new state_processor() ;


    void Start()
    {
        // Fits the orthographic view to a width of 19.2 world units.
        Camera.main.orthographicSize = camera_utils.getCameraOrthographicSizeByWidth(19.2f);
        diveScene.SetActive(true);
        groundScene.SetActive(true);
        // The order of the addState calls is the order the cut scene plays in.
        states.addState("stay_mouse");
        states.addState("wait_line");
        states.addState("show_line");
        states.addState("show_vertical");
        states.addState("turn_mouse");
        states.addState("jump_mouse");
    }
   



    void setText(string text)
    {
        textObject.GetComponent<GUIText>().text = text;
    }
    void play(string resource)
    {
        GetComponent<visual_manager>().play(resource);
    }
    float length(string resource)
    {
        return GetComponent<visual_manager>().length(resource);
    }
    void Update()
    {
        states.updateTime(Time.deltaTime);
        // An empty state list means the last state has finished, so the handoff happens here,
        // before any state block runs.
        if (states.noStates())
        {
            diveScene.SetActive(false);
            GetComponent<theme12_activity25_swim_spy>().enabled =true;
            enabled = false;
            return;
        }
        if (states.stateName() == "stay_mouse")
        {
            if (states.firstPass())
            {
                play("look_horizon");
                // Returning on the first pass skips the isPlaying check in the frame that starts
                // the clip.
                return;
            }
            if (!GetComponent<visual_manager>().isPlaying("look_horizon"))
            {
                horizontScene.SetActive(true);
                groundScene.SetActive(false);
                states.nextState();
            }
        }

        if (states.stateName() == "wait_line")
        {
            if (states.firstPass())
            {
                play("horizontal_lines");
                // The distance is the orthographic half-height minus half the horizon scene's
                // height; for example 5.4 − 3 = 2.4.
                cameraMoveDistance = Camera.main.orthographicSize - parallaxer.getObjectBounds(horizontScene).size.y * 0.5f;
                // The camera climb lasts a quarter longer than the horizon scene's fade-in; a 2 s
                // fade gives 2.5 s.
                cameraMoveDuration = horizontScene.GetComponent<appear_object>().duration * 1.25f;
            }

            // Raises the camera by distance over duration per second, so it climbs about
            // cameraMoveDistance over the state; 2.4 over 2.5 s is 0.96 units per second.
            Camera.main.transform.position += new Vector3(0, Time.deltaTime * cameraMoveDistance / cameraMoveDuration);
            states.checkStateTime(cameraMoveDuration);
        }
        if (states.stateName() == "show_line")
        {
            if (states.firstPass())
            {
                redLineObject.SetActive(true);
            }
            // The limit is the clip length minus the time already spent climbing in wait_line, so
            // the two states together last as long as horizontal_lines.
            states.checkStateTime(length("horizontal_lines") - cameraMoveDuration);
        }
        if (states.stateName() == "show_vertical")
        {
            if (states.firstPass())
            {
                play("vertical_lines");
                // Raises the ground scene by the amount the camera climbed, so it appears in the
                // same place on screen as before the horizon view.
                groundScene.transform.position += new Vector3(0, cameraMoveDistance);
                groundScene.SetActive(true);
                horizontScene.SetActive(false);
                mouseLooking.SetActive(false);
                mouseShowing.SetActive(true);            
                redLineObject.SetActive(false);                
            }
            // Once the ground scene's fade-in time has passed, the hand animation starts; three
            // seconds later the red vertical line is hidden.
            if (states.stateTime() > groundScene.GetComponent<appear_object>().duration)
            {
                mouseShowingHand.GetComponent<Animator>().enabled = true;
                if (states.stateTime() > groundScene.GetComponent<appear_object>().duration + 3)
                {
                    redVerticalLine.SetActive(false);
                }
            }
            // The state lasts as long as the vertical_lines clip.
            states.checkStateTime(length("vertical_lines"));
        }

        if (states.stateName() == "turn_mouse")
        {
            if (states.firstPass())
            {
                mouseShowing.SetActive(false);
                mouseTurning.SetActive(true);
            }
            states.checkStateTime(turnDuration);
        }

        if (states.stateName() == "jump_mouse")
        {
            if (states.firstPass())
            {
                // The cheddar bag appears as the jumping mouse replaces the turning one.
                chedderBag.SetActive(true);
                mouseTurning.SetActive(false);
                mouseJumping.SetActive(true);
            }
            // After jumpDuration the jumping mouse is hidden and the last state ends, which
            // triggers the handoff on the next Update.
            if (states.stateTime() > jumpDuration)
            {
                mouseJumping.SetActive(false);
                states.nextState();
            }

            // splash_effect keeps the dive sound to a single play, because the time condition
            // stays true on later frames.
            if (states.stateTime() > stopMoveJumpTime && !splash_effect)
            {
                splash_effect = true;
                GetComponent<visual_manager>().playSoundEffect("undersea_dive_into_water", 0.25f);
            }
        }
    }
}
