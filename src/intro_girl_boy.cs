/*
 * Runs the first-run intro as a chain of named states in state_processor, driven frame by frame
 * from Update. The first user (ID 0) picks boy or girl, types a name and an age through
 * native_keyboard and presses continue; any other user goes straight to the 'talk' comic. Each
 * state block either plays a visual_manager clip and waits for it to end, or waits for input, then
 * calls nextState. The restart button can jump back to the first step on any frame. The chosen
 * values wait in the TextMesh fields and boy until SaveUser stores them, and when no states remain
 * the scene change queued in Start is requested.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class intro_girl_boy : MonoBehaviour {
    public GameObject sceneObject;
    public GameObject doorScene;
    public GameObject skyScene;

    public GameObject queryObject;

    public GameObject boyObject;
    public GameObject boyCrown;

    public GameObject girlObject;
    public GameObject girlCrown;

    public GameObject boyActivated;
    public GameObject girlActivated;

    public GameObject ageBox;
    public GameObject nameBox;

    public GameObject girlBoyArrow;
    public GameObject nameArrow;
    public GameObject ageArrow;
    public GameObject continueArrow;

    public TextMesh ageText;
    public TextMesh nameText;
    public TextMesh lastnameText;

    public GameObject mapObject;

    public GameObject dreamingPrefab;

    [SerializeField] private List<AbstractHint> sexInputHints;
    [SerializeField] private List<AbstractHint> nameInputHints;
    [SerializeField] private List<AbstractHint> ageInputHints;
    [SerializeField] private GameObject restartSceneButton;

    [SerializeField] private p1t0_tutorial tutorial;

    /// <summary>
    /// Set only for the first user; on mobile the keyboard opens when the player taps the input
    /// box, otherwise it opens as soon as the input state starts.
    /// </summary>
    private bool mobileOS;

    /// <summary>
    /// Ordered intro steps; Start fills the list, and Update reads it and advances it.
    /// </summary>
    private state_processor states = new state_processor();
    private comics_player player;

    /// <summary>
    /// Camera pose from before Start reframes the view on the intro; the 'talk' state puts it back.
    /// </summary>
    private Vector3 originalCameraPos;
    private float originalCameraSize;

    private bool keyboardActivated;

    /// <summary>
    /// Gender picked in boy_girl_input: true for boy, false for girl. SaveUser copies it into the
    /// new user.
    /// </summary>
    private bool boy;

    // Use this for initialization
    void Start() {
        // Only queues gf_theme1 as the next scene; the load is requested from Update once every
        // state is done.
        scene_event_dispatcher.SetupNextSceneLoad("gf_theme1", -1.0f, false);

        // El intro solo lo debe ver el primer usuario (id=0)
        bool messThemIntroButNotAllIntroScenes = GamePreferences.GetCurrentID() != 0;

        // Si es el primer usuario
        if (!messThemIntroButNotAllIntroScenes) {
            doorScene.SetActive(false);
            skyScene.SetActive(false);
            sceneObject.SetActive(true);
        }

        // Saved before the reframe below so that 'talk' can restore the scene's own camera.
        originalCameraPos = Camera.main.transform.position;
        originalCameraSize = Camera.main.orthographicSize;

        //we don't want the camera's z component
        Camera.main.transform.position = new Vector3(0.0f, 0.0f, Camera.main.transform.position.z);
        //adjust the camera size to fit Intro scene
        Camera.main.orthographicSize = camera_utils.getCameraOrthographicSizeByWidth(parallaxer.getObjectBounds(sceneObject, true).size.x);

        // Non-first users skip every input step, so their list holds only 'talk'.
        if (!messThemIntroButNotAllIntroScenes) {
            states.addState("boy_girl_description");
            states.addState("boy_girl_input");
            states.addState("enter_name_description");
            states.addState("enter_name_input");
            states.addState("enter_age_description");
            states.addState("enter_age_input");
            states.addState("wait_final");
        }
        states.addState("talk");

        if (!messThemIntroButNotAllIntroScenes) {
            // Places the button at screen fraction (0.11, 0.85), then moves it left and down by
            // its bounds extents, which is half its width and height.
            GameObjectService.placeRelativelyToScreen(restartSceneButton, new Vector2(0.11f, 0.85f));
            Vector3 posTools = restartSceneButton.transform.position;
            posTools -= new Vector3(restartSceneButton.renderer.bounds.extents.x, restartSceneButton.renderer.bounds.extents.y);
            restartSceneButton.transform.position = posTools;

            mobileOS = this.GetComponent<native_keyboard>().onMobileOS();
        }
    }//end function

    // Update is called once per frame
    void Update() {
        // Frame time is fed to the state machine before any state is checked.
        states.updateTime(Time.deltaTime);

        if (states.noStates()) {
            this.enabled = false;

            // An empty object kept alive through the scene load by DontDestroyOnLoad; it has no
            // components, so its name and presence are all it carries into the next scene.
            GameObject hackyObj = new GameObject("signal_first_map_run");
            DontDestroyOnLoad(hackyObj);

            scene_event_dispatcher.RequestSceneChange();
            return;
        }

        // The restart click is handled before every state block. It returns to the gender
        // question, resets arrows, texts and keyboard to their starting look, and skips the rest
        // of Update for this frame.
        if (Input.GetMouseButtonDown(0)) {
            Collider2D col = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
            if (col != null && col.gameObject == restartSceneButton) {
                states.moveTo("boy_girl_description");
                hint_system.ClearHints();
                boyActivated.SetActive(false);
                girlActivated.SetActive(false);
                queryObject.SetActive(true);
                girlBoyArrow.SetActive(true);
                nameArrow.SetActive(false);
                ageArrow.SetActive(false);
                continueArrow.SetActive(false);
                ageText.text = "Enter age";
                nameText.text = "Enter name";
                lastnameText.text = string.Empty;
                this.GetComponent<native_keyboard>().turnOff();
                return;
            }
        }

        // Description states start their clip on the first pass and advance once visual_manager no
        // longer reports it as playing.
        if (states.stateName() == "boy_girl_description") {
            if (states.firstPass()) {
                this.GetComponent<visual_manager>().play("boy_girl", 0.0f, float.MaxValue);
            } else if (!this.GetComponent<visual_manager>().isPlaying("boy_girl")) {
                states.nextState(true);
            }//end if
        }//end if

        if (states.stateName() == "boy_girl_input") {
            if (states.firstPass()) {
                // Hints follow the current step: they are set when an input state starts and
                // cleared when its input is accepted.
                hint_system.SetHints(sexInputHints.ToArray());
                // The hint button has just appeared: its tutorial teaches the child to press it.
                tutorial.enabled = true;
            }
        }


        // A click that hits no collider returns here, so no state block below runs in that frame,
        // whatever the state.
        if (Input.GetMouseButtonDown(0)) {
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Collider2D col = Physics2D.OverlapPoint(new Vector2(mousePos.x, mousePos.y));
            if (col == null) {
                return;
            }
            if (states.stateName() == "boy_girl_input") {
                bool clickOnBoyOrGirlColision = false;

                // A click on the figure or on its crown both pick it, and both branches lead to
                // the same follow-up below.
                if (col.gameObject == boyObject || col.gameObject == boyCrown) {
                    girlActivated.SetActive(false);
                    boyActivated.SetActive(true);

                    boy = true;

                    clickOnBoyOrGirlColision = true;
                }//end if
                if (col.gameObject == girlObject || col.gameObject == girlCrown) {
                    boyActivated.SetActive(false);
                    girlActivated.SetActive(true);

                    boy = false;

                    clickOnBoyOrGirlColision = true;
                }//end if

                // nameArrow is shown here, ahead of the name prompt, and stays on until a name is
                // accepted.
                if (clickOnBoyOrGirlColision) {
                    girlBoyArrow.SetActive(false);
                    nameArrow.SetActive(true);
                    queryObject.SetActive(false);
                    hint_system.ClearHints();

                    states.nextState(true);
                }//end if
            }//end if
        }//end if

        if (states.stateName() == "enter_age_description") {
            if (states.firstPass()) {
                this.GetComponent<visual_manager>().play("old_are", 0.0f, float.MaxValue);
            } else if (!this.GetComponent<visual_manager>().isPlaying("old_are")) {
                states.nextState(true);
            }//end if
        }//end if

        if (states.stateName() == "enter_age_input") {
            if (states.firstPass()) {
                hint_system.SetHints(ageInputHints.ToArray());
                ageArrow.SetActive(true);
                keyboardActivated = false;
                // On desktop the keyboard opens at once in number mode; on mobile it waits below
                // for a tap on ageBox.
                if (!mobileOS) {
                    this.GetComponent<native_keyboard>().type = native_keyboard.TYPE.NUMBERS;
                    this.GetComponent<native_keyboard>().turnOn(3);
                }//end if
            }//end if

            if (mobileOS && Input.GetMouseButtonDown(0)) {
                Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Collider2D col = Physics2D.OverlapPoint(new Vector2(mousePos.x, mousePos.y));
                // Each tap on ageBox turns the keyboard off and opens it again in number mode.
                if (col != null && col.gameObject == ageBox) {
                    this.GetComponent<native_keyboard>().turnOff();
                    this.GetComponent<native_keyboard>().type = native_keyboard.TYPE.NUMBERS;
                    this.GetComponent<native_keyboard>().turnOn(3);
                    keyboardActivated = true;
                }//end if
            }//end if

            // Shows what is being typed on every frame until the input ends.
            ageText.text = this.GetComponent<native_keyboard>().currentText();

            if (this.GetComponent<native_keyboard>().inputDone() || this.GetComponent<native_keyboard>().inputCancelled()) {
                string result = this.GetComponent<native_keyboard>().inputText();
                int res = -1;
                // Text that does not parse, or a cancel, restarts this same state: moveTo
                // re-enters it, the question clip plays again and the keyboard is cleared.
                // Example: '7' is accepted, while '7b' or an empty entry brings the question back.
                if (!int.TryParse(result, out res) || this.GetComponent<native_keyboard>().inputCancelled()) {
                    states.moveTo(states.stateName());
                    this.GetComponent<visual_manager>().play("old_are", 0.0f, float.MaxValue);
                    this.GetComponent<native_keyboard>().reset();
                    return;
                } else {
                    // Writing res back stores the parsed number, so '07' is shown as '7', and
                    // SaveUser parses this text again.
                    ageText.text = res.ToString();
                    ageArrow.SetActive(false);
                    hint_system.ClearHints();
                    states.nextState(true);
                    return;
                }//end if
            }//end if
        }//end if

        if (states.stateName() == "enter_lastname") {
            if (states.firstPass()) {
                keyboardActivated = false;
                if (!mobileOS) {
                    this.GetComponent<native_keyboard>().type = native_keyboard.TYPE.LETTERS;
                    this.GetComponent<native_keyboard>().turnOn(15);
                }//end if
            }//end if

            if (mobileOS && !keyboardActivated && Input.GetMouseButtonDown(0)) {
                Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Collider2D col = Physics2D.OverlapPoint(new Vector2(mousePos.x, mousePos.y));
                if (col != null && col.gameObject == nameBox) {
                    this.GetComponent<native_keyboard>().type = native_keyboard.TYPE.LETTERS;
                    this.GetComponent<native_keyboard>().turnOn(15);
                    keyboardActivated = true;
                }//end if
            }//end if

            lastnameText.text = this.GetComponent<native_keyboard>().currentText();

            if (this.GetComponent<native_keyboard>().inputDone()) {
                lastnameText.text = this.GetComponent<native_keyboard>().inputText();
                nameArrow.SetActive(false);
                states.nextState(true);
                return;
            }//end if
        }//end if


        if (states.stateName() == "enter_name_description") {
            if (states.firstPass()) {
                this.GetComponent<visual_manager>().play("your_name", 0.0f, float.MaxValue);
            } else if (!this.GetComponent<visual_manager>().isPlaying("your_name")) {
                states.nextState(true);
            }//end if
        }//end if

        if (states.stateName() == "enter_name_input") {
            if (states.firstPass()) {
                hint_system.SetHints(nameInputHints.ToArray());
                keyboardActivated = false;
                // As with the age step, desktop opens a letter keyboard at once and mobile waits
                // for a tap on nameBox.
                if (!mobileOS) {
                    this.GetComponent<native_keyboard>().type = native_keyboard.TYPE.LETTERS;
                    this.GetComponent<native_keyboard>().turnOn(15);
                }//end if
            }//end if

            if (mobileOS && Input.GetMouseButtonDown(0)) {
                Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Collider2D col = Physics2D.OverlapPoint(new Vector2(mousePos.x, mousePos.y));
                if (col != null && col.gameObject == nameBox) {
                    this.GetComponent<native_keyboard>().turnOff();
                    this.GetComponent<native_keyboard>().type = native_keyboard.TYPE.LETTERS;
                    this.GetComponent<native_keyboard>().turnOn(15);
                    keyboardActivated = true;
                }//end if
            }//end if

            // Shows what is being typed on every frame until the input ends.
            nameText.text = this.GetComponent<native_keyboard>().currentText();

            if (this.GetComponent<native_keyboard>().inputDone() || this.GetComponent<native_keyboard>().inputCancelled()) {
                // An empty entry or a cancel repeats the name prompt in the same way as the age
                // step; any non-empty text is accepted as the first name.
                if (this.GetComponent<native_keyboard>().inputText() == string.Empty || this.GetComponent<native_keyboard>().inputCancelled()) {
                    states.moveTo(states.stateName());
                    this.GetComponent<visual_manager>().play("your_name", 0.0f, float.MaxValue);
                    this.GetComponent<native_keyboard>().reset();
                    return;
                } else {
                    nameText.text = this.GetComponent<native_keyboard>().inputText();
                    nameArrow.SetActive(false);
                    hint_system.ClearHints();
                    states.nextState(true);
                    return;
                }//end if
            }//end if
        }//end if

        // The continue arrow and the 'ready' clip appear on the first pass. Only a click on
        // continueArrow saves the user and advances, and the return keeps the talk block from
        // running in the same frame as that click.
        if (states.stateName() == "wait_final") {
            if (states.firstPass()) {
                continueArrow.SetActive(true);
                this.GetComponent<visual_manager>().play("ready", 0.0f, float.MaxValue);
            }//end if

            if (Input.GetMouseButtonDown(0)) {
                Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Collider2D col = Physics2D.OverlapPoint(new Vector2(mousePos.x, mousePos.y));
                if (col != null && col.gameObject == continueArrow) {
                    SaveUser();
                    states.nextState(true);
                }//end if
            }//end if
            return;
        }//end if

        // Hides the intro set, restores the saved camera, shows the sky and door backgrounds, then
        // plays the comic built from dreamingPrefab.
        if (states.stateName() == "talk") {
            if (states.firstPass()) {
                sceneObject.SetActive(false);

                Camera.main.transform.position = originalCameraPos;
                Camera.main.orthographicSize = originalCameraSize;
                skyScene.SetActive(true);
                doorScene.SetActive(true);

                player = new comics_player(this.dreamingPrefab, this.GetComponent<visual_manager>());
                player.play();
            }//end if

            // Have we finished the comic?
            states.nextState(player.finished());
            return;
        }//end if

        if (states.stateName() == "show_map") {
            if (states.firstPass()) {
                mapObject.GetComponent<appear_object>().enabled = true;
                mapObject.transform.position = new Vector3(0.0f, Camera.main.transform.position.y);
                mapObject.SetActive(true);
            }//end if

			if (this.GetComponent<visual_manager>().isPlaying() == false) {
                states.nextState(true);
            }//end if
        }//end if
    }//end function

    /// <summary>
    /// Builds the user from what is on screen: the name texts, the age parsed from ageText (0 if it
    /// does not parse, which is what int.TryParse leaves) and the boy flag. The value AddUser
    /// returns is then passed to SetUser.
    /// </summary>
    private void SaveUser() {
        GamePreferences.UserInfo temporalUser = new GamePreferences.UserInfo();
        temporalUser.firstname = nameText.text;
        temporalUser.lastname = lastnameText.text;
        int.TryParse(ageText.text, out temporalUser.age);
        temporalUser.boy = boy;
        GamePreferences.SetUser(GamePreferences.AddUser(temporalUser));
    }
}//end class
