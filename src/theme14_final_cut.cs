/*
 * Plays the final walk: the mouse walks right along a generated road until it reaches an invisible
 * anchor brick, then stops its animation. Start queues the next scene, sets up the camera and
 * road, and registers a single walk state; the EndOfPart1 reward is granted on that state's first
 * pass. The cutscene ends through checkStateTime only while no reward is showing, and then the
 * scene change is requested.
 */
using UnityEngine;

public class theme14_final_cut : MonoBehaviour {

	public GameObject scene;
	public GameObject backgroundObject;
	public GameObject mouseObject;
	// Road
	public GameObject roadParent;
	public GameObject roadBrickOne;
	public GameObject roadBrickTwo;

	public GameObject textObject;
	public GameObject invisibleAnchorBrick;

	public float walkTime;
	public float moveSpeedInMeters;

	private state_processor states = new state_processor();
	private visual_manager visualManager;
	private bool chedderHasBeenStoppedAlready;

	private void Start() {
		scene_event_dispatcher.SetupNextSceneLoad("gf_p2_theme0");
		scene.SetActive(true);
		Camera.main.orthographicSize = camera_utils.calculateCameraOrthographicSizeByWidthForFullHD();
		camera_utils.centerCamera(backgroundObject, true);
		camera_utils.positionMainCameraAtBottomOfObjectSupplied(backgroundObject);
		// The road begins at the background's left edge, its centre x minus half its width.
		road_creator.createRoad(backgroundObject.transform.position.x - backgroundObject.renderer.bounds.size.x * 0.5f, roadParent, roadBrickOne, roadBrickTwo);

		states.addState("walk"); 				// State 0
		// The visual_manager is taken from the object named scene_processor, not from this object.
		visualManager = GameObject.Find("scene_processor").GetComponent<visual_manager>();
	}

	private void Update() {
		states.updateTime(Time.deltaTime);
		if (states.noStates()) {
			mouseObject.GetComponent<Animator>().enabled = false;
			this.enabled = false;
			scene_event_dispatcher.RequestSceneChange();
			return;
		}

		if (states.stateName() == "walk") {
			if (states.firstPass()) {
				visualManager.play("final", 0.0f, float.MaxValue);
				// Complete this theme
				rewards_system.GetInstance().Reward(reward_enum.EndOfPart1);
			}
			
			// Move mouse right
			var freeWalking = new Vector3(Time.deltaTime * moveSpeedInMeters, 0.0f);
			// Walking stops when the mouse's right edge reaches the anchor's left edge; for
			// example, a mouse at x 2 that is 1 wide stops once an anchor at x 4 that is 2 wide is
			// reached, since 2.5 is not less than 3.
			var mouseBoundaryRight = mouseObject.transform.position.x + mouseObject.renderer.bounds.size.x / 2;
			var finishBoundaryLeft = invisibleAnchorBrick.transform.position.x - invisibleAnchorBrick.renderer.bounds.size.x / 2;
			if (mouseBoundaryRight < finishBoundaryLeft) {
				mouseObject.transform.position += freeWalking;
			} else if (!chedderHasBeenStoppedAlready) {
				// Stop chedder animation
				mouseObject.GetComponent<Animator>().enabled = false;
				// The flag keeps the animator from being disabled again on later frames.
				chedderHasBeenStoppedAlready = true;
			}

			if (!rewards_system.GetInstance().IsPlayerRewardingNow()) {
				// The time limit is checked only while no reward is showing, so the walk can't end
				// under the reward display even after walkTime and the final resource's length
				// have passed.
				states.checkStateTime(Mathf.Max(walkTime, visualManager.length("final")));
			}
		}
	}
}
