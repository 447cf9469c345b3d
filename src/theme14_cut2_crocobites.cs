/*
 * Plays a crocodile cutscene: the crocodile swims toward the mouse, bites as the mouse jumps back,
 * the text is cleared, and the scene lingers for the length of the run resource. Start enables the
 * scene, sizes the camera and registers four states in order, and Update runs the current state's
 * block and advances with nextState or checkStateTime. Once noStates is true, it destroys
 * crocoScene and enables theme14_final_cut on the object named scene_processor_for_final_cut.
 */
using UnityEngine;

public class theme14_cut2_crocobites : MonoBehaviour {

	// Objects to work with
	public GameObject crocoScene;
	public GameObject backgroundObject;
	public GameObject crocoObject;
	public GameObject mouseObject;
	public GameObject scaredMouseObject;
	public GameObject textObject;
	public Vector2    crocoSpeed;

	private state_processor states = new state_processor();

	private void Start() {
		crocoScene.SetActive(true);
		Camera.main.orthographicSize = camera_utils.calculateCameraOrthographicSizeByWidthForFullHD();
		camera_utils.positionMainCameraAtBottomOfObjectSupplied(backgroundObject);

		states.addState("croco_swim");
		states.addState("croco_bite");
		states.addState("mouse_scare");
		states.addState("enjoy_scene");
	}

	private void Update() {
		states.updateTime(Time.deltaTime);
		if (states.noStates()) {
			Destroy(crocoScene);
			GameObject.Find("scene_processor_for_final_cut").GetComponent<theme14_final_cut>().enabled = true;
			this.enabled = false;

			return;
		}
		if (states.stateName() == "croco_swim") {
			if (states.firstPass()) {
				GetComponent<visual_manager>().play("coming_closer", 0.0f, float.MaxValue);
			}

			// Move croco to first boundary
			crocoObject.transform.position = crocoObject.transform.position + new Vector3(Time.deltaTime * crocoSpeed.x, Time.deltaTime * crocoSpeed.y);
			// Swimming stops when the crocodile's x passes the mouse's x minus one mouse width;
			// for example, a mouse at x 5 that is 2 wide stops it past x 3.
			if (crocoObject.transform.position.x > mouseObject.transform.position.x - mouseObject.renderer.bounds.size.x) {
				states.nextState();
			}
		}

		if (states.stateName() == "croco_bite") {
			if (states.firstPass()) {
				crocoObject.GetComponent<Animator>().SetTrigger("crocodile_attack_trigger");
				GetComponent<visual_manager>().play("run", 0.0f, float.MaxValue);
				mouseObject.GetComponent<Animator>().SetTrigger("chedder_jump_back_trigger");
			}

			// The bite lasts a fixed half second of state time before the scare state begins.
			if (states.stateTime() > 0.5f) {
				states.nextState();
			}
		}

		if (states.stateName() == "mouse_scare") {
			if (states.firstPass()) {
			}

			if (states.stateTime() > 0.5f) {
				textObject.GetComponent<GUIText>().text = string.Empty;
				states.nextState();
			}
		}

		if (states.stateName() == "enjoy_scene") {
			// The last state is limited by the length of the run resource started in croco_bite.
			states.checkStateTime(GetComponent<visual_manager>().length("run"));
		}
	}
}
