/*
 * Runs a boat cutscene as a chain of named states driven from Update. The camera and mouse scroll
 * right with parallax, then a comic plays while the scroll slows, and a crash scene appears. A
 * butterfly then zigzags to the mouse, sits, and flies off, and five more wander about until the
 * player clicks every one. Start sets up the camera, the parallax and the six states in order, and
 * Update runs the block for the current state name and leaves it through nextState or
 * checkStateTime. When noStates reports true, control passes to the theme14_activity31_math_in_mud
 * component on the same object. The nested ButterflyMovement class creates each butterfly instance
 * and moves it, either on a zigzag path to a target or by wandering between random points near the
 * camera.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class theme14_cut1_boat_parallax : MonoBehaviour {

	// These two fields reference resources and should be set when class gets initialized.
	public GameObject comicsPrefab;
	public GameObject boatScene;
	public GameObject mouseOnBoat;	// Mouse, is moved as well as background
	public GameObject backgroundObject;
	public GameObject crashScene;
	// Mouse animations
	public GameObject mouseOne;
	public GameObject mouseTwo;
	public GameObject mouseThree;
	// Move with this speed in meters a second
	public float moveSpeedInMeters;
	// Mouse swipe duration
	public float swipeDuration;
	// Time to wait for first butterfly to occur
	public float waitButterflyDuration;
	/// <summary>
	/// Bounds for the random leg duration, in seconds, given to each of the five clickable
	/// butterflies; ButterflyMovement uses it as flyDuration, so a larger value gives a slower
	/// butterfly.
	/// </summary>
	public float maxButterflyToCatchSpeed;
	public float minButterflyToCatchSpeed;
	// Time to wait for flies
	public float waitButterfliesDuration;
	public GameObject butterfly_flying;
	public GameObject butterfly_profile;
	/// <summary>
	/// A collider hit by a click must carry this tag to count as a caught butterfly.
	/// </summary>
	[SerializeField] private string butterflyTagName;

	private float amountOfSecondsPassedFromMouseNotesSpider;
	private state_processor states = new state_processor();
	private comics_player player;
	// On mouse 2
	private ButterflyMovement firstButterfly;
	// On mouse 3
	private GameObject butterfly_sitting;
	/// <summary>
	/// Holds the distinct objects already clicked, so an object hit twice, or reported twice by one
	/// overlap query, raises touchedFlies only once.
	/// </summary>
	private List<GameObject> touchedFlyObjects = new List<GameObject>();
	// On mouse 4
	private List<ButterflyMovement> butterflies = new List<ButterflyMovement>();
	private int touchedFlies;

	// Lazy evaluation in C# query objects is special hack for ios
	private void __I_AM_IOS_LINQ_HACK_FUNC() {
		List<int> dummyList_NOBODYCALLSME_ONIOS = new List<int>();
	}

	private void play(string resource) {
		GetComponent<visual_manager>().play(resource, 0, float.MaxValue);
	}
	private float length(string resource) {
		return GetComponent<visual_manager>().length(resource);
	}

	private void Start() {
		boatScene.SetActive(true);
		// Sizes the orthographic camera so its view width equals the background's width, then
		// aligns the camera to the background before the parallax starts at the same speed the
		// camera scrolls.
		Camera.main.orthographicSize = camera_utils.getCameraOrthographicSizeByWidth(backgroundObject.renderer.bounds.size.x);
		camera_utils.centerCamera(backgroundObject, true);
		camera_utils.positionMainCameraAtBottomOfObjectSupplied(backgroundObject);
		parallaxer.StartParallaxers(gameObject, moveSpeedInMeters);

		// Order matters: Update's stateNumber() < 2 test relies on swipe and spider being the
		// first two states.
		states.addState("swipe"); 				// State 0
		states.addState("spider"); 				// State 1
		states.addState("fade_in"); 			// State 2
		states.addState("mouse_2");				// State 3
		states.addState("mouse_3");				// State 4
		states.addState("mouse_4");				// State 5
	}

	private void Update() {
		// State time is advanced before any check, so checkStateTime and stateTime below see this
		// frame's delta.
		states.updateTime(Time.deltaTime);
		if (states.noStates()) {
			GetComponent<theme14_activity31_math_in_mud>().enabled = true;
			this.enabled = false;
			return;
		}

		// In first two states move scene left and mouse
		if (states.stateNumber() < 2) {
			// Both early states scroll the camera, but only swipe moves the mouse with it, which
			// keeps the mouse at the same place on screen.
			var freeWalking = new Vector3(Time.deltaTime * moveSpeedInMeters, 0.0f);
			Camera.main.transform.position += freeWalking;
			if (states.stateName() == "swipe") {
				if (states.firstPass()) {
					play("intro");
				}
				mouseOnBoat.transform.position += freeWalking;
				// The longer of the two limits is used; for example, a swipeDuration of 2 and an
				// intro length of 3.5 keep swipe running for 3.5 seconds.
				states.checkStateTime(Mathf.Max(swipeDuration, length("intro")));
				// Returning here keeps the later state blocks from running in this frame.
				return;

			} else if (states.stateName() == "spider") {
				amountOfSecondsPassedFromMouseNotesSpider += Time.deltaTime;

				if (states.firstPass()) {
					mouseOnBoat.SetActive(false);
					parallaxer.StopParallaxers(gameObject);
					player = new comics_player(comicsPrefab, GetComponent<visual_manager>());
					player.play();
				}

				// The scroll speed drops by one meter a second each second while the comic plays,
				// so the camera drift on the line above slows; for example, 3 m/s becomes 2 m/s
				// after one second.
				moveSpeedInMeters -= Time.deltaTime;
				if (player.finished()) {
					states.nextState();
					return;
				}
			}
		}

		// The state blocks from here on are separate ifs, so a state entered through nextState in
		// one block has its own block run in the same frame.
		if (states.stateName() == "fade_in") {
			if (states.firstPass()) {
				play("really_mud");
				crashScene.SetActive(true);
				var cameraPosition = Camera.main.transform.position;
				var crashPosition = new Vector2(cameraPosition.x, 0.0f);
				crashScene.transform.position = crashPosition;
			} else {
				// The first-pass frame never advances; after it, nextState gets true only when
				// visual_manager reports nothing playing for isPlaying(null).
				states.nextState(!GetComponent<visual_manager>().isPlaying(null));
			}
		}

		if (states.stateName() == "mouse_2") {
			if (states.firstPass()) {
				// With randomStart true, the butterfly starts just outside the camera at a random
				// height and flies to mouseOne over waitButterflyDuration seconds.
				firstButterfly = new ButterflyMovement(butterfly_flying, waitButterflyDuration, 90.0f, new Vector3(mouseOne.transform.position.x, mouseOne.transform.position.y), true);
			}
			// moveButterfly returns false once its flight time reaches the duration; the flying
			// instance is then replaced by the profile sprite at the same position.
			if (!firstButterfly.moveButterfly(Time.deltaTime)) {
				// Put the butterfly roughly in front of mouse
				butterfly_sitting = Instantiate(butterfly_profile, firstButterfly.butterfly.transform.position, Quaternion.identity) as GameObject;
				Destroy(firstButterfly.butterfly);
				// And show flies
				states.nextState();
			}
		}

		if (states.stateName() == "mouse_3") {
			if (states.firstPass()) {
				mouseOne.SetActive(false);
				mouseTwo.SetActive(true);
			}

			if (states.stateTime() > waitButterfliesDuration) {
				// With randomStart false, this butterfly starts from the sitting butterfly's
				// position.
				var butterflyCatched = new ButterflyMovement(butterfly_flying, waitButterflyDuration, 90.0f * Random.value, butterfly_sitting.transform.position, false);
				// Fly it away
				butterflyCatched.setFinishPosition(new Vector2(Camera.main.transform.position.x + 5.0f, Camera.main.transform.position.y + 5.0f));
				butterflies.Add(butterflyCatched);
				// Off course we start with butterflyCatched
				butterflies[0].butterfly.transform.parent = boatScene.transform;
				// And we don't need sitting butterfly anymore
				Destroy(butterfly_sitting);
				states.nextState();
			}
		}
		if (states.stateName() == "mouse_4") {
			if (states.firstPass()) {
				play("catch_flies");
				// The existing disappear_object is swapped for a disabled one that destroys the
				// scene and fades _Color over the same duration as appear_object; it is enabled
				// only once every butterfly is caught.
				var sceneAppearDuration = boatScene.GetComponent<appear_object>().duration;
				Destroy(boatScene.GetComponent<disappear_object>());
				var destoyerOfSceneOnFlies = boatScene.AddComponent<disappear_object>();
				destoyerOfSceneOnFlies.doDestroy = true;
				destoyerOfSceneOnFlies.shaderColorToFade = "_Color";
				destoyerOfSceneOnFlies.duration = sceneAppearDuration;
				destoyerOfSceneOnFlies.enabled = false;
			
				for (int i = 0; i < 5; ++i) {
					// Each spawn sits 0.6 camera widths left or right of the camera centre, which
					// is just past the edge because the half-width is 0.5, at a height within half
					// of orthographicSize of zero.
					butterflies.Add(new ButterflyMovement(butterfly_flying, minButterflyToCatchSpeed + (maxButterflyToCatchSpeed - minButterflyToCatchSpeed) * Random.value, 90.0f * Random.value,
					                                      new Vector3(Camera.main.transform.position.x + (Random.value > 0.5f ? -camera_utils.getCameraWidth() * 0.6f : camera_utils.getCameraWidth() * 0.6f), Camera.main.orthographicSize * (Random.value - 0.5f)), false));
					// Off course we start with butterflyCatched
					butterflies[butterflies.Count - 1].butterfly.transform.parent = boatScene.transform;
				}
			}

			// Moving the butterfly
			foreach (var butterfly in butterflies) {
				butterfly.moveButterflyRandom();
			}

			// Check for clicks
			if (Input.GetMouseButtonDown(0)) {
				var mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				var colliders = Physics2D.OverlapPointAll(new Vector2(mousePosition.x, mousePosition.y));
				foreach (var collider in colliders) {
					if (collider.tag == butterflyTagName && touchedFlyObjects.Count(x => x == collider.gameObject) == 0) {
						touchedFlyObjects.Add(collider.gameObject);
						++touchedFlies;

						// The object is hidden, not destroyed, so its ButterflyMovement still
						// holds a non-null reference and keeps moving it.
						collider.gameObject.SetActive(false);
					}
				}
			}

			// Catched all the flies
			if (touchedFlies == butterflies.Count) {
				boatScene.GetComponent<disappear_object>().enabled = true;
				Destroy(mouseOne);
				Destroy(mouseTwo);
				Destroy(mouseThree);

				// mouse_4 is the last state added in Start, so the noStates check on the next
				// frame hands control over.
				states.nextState();
			}
		}
	}

	private class ButterflyMovement {
		private float rotateSpeed;
		// Seconds
		private float lastDirection = 1.0f;
		private float flyTime;
		private float flyDuration;

		// Destination point
		private Vector3 finishPos;
		/// <summary>
		/// The start point of the current leg; the constructor and moveButterflyRandom both set it.
		/// </summary>
		private Vector3 randomPos;

		/// <summary>
		/// Set only for butterflies that start at a given point, and it makes moveButterfly report
		/// true once half the duration has passed.
		/// </summary>
		private bool stopOnMiddle;

		/// <summary>
		/// Fractions of the flight at which the zigzag in moveButterfly changes direction.
		/// </summary>
		private float thresholdOne;
		private float thresholdTwo;

		public GameObject butterfly;
		private float lastDirectionTime;

		public ButterflyMovement(GameObject sample, float duration, float rotate, Vector3 vector, bool randomStart = true) {
			this.stopOnMiddle = !randomStart;
			this.rotateSpeed = rotate;
			this.flyDuration = duration;

			if (randomStart) {
				this.finishPos = vector;
				this.randomPos = new Vector3(camera_utils.calculateXCoordinateOutsideMainCamera(false, 0.1f), camera_utils.calculateRandomYCoordinateInsideMainCamera(0.8f));
			} else {
				if (vector.x < Camera.main.transform.position.x) {
					this.finishPos = new Vector3(camera_utils.calculateXCoordinateOutsideMainCamera(false, 0.1f), camera_utils.calculateRandomYCoordinateInsideMainCamera(0.8f));
				} else {
					this.finishPos = new Vector3(camera_utils.calculateXCoordinateOutsideMainCamera(true, 0.1f), camera_utils.calculateRandomYCoordinateInsideMainCamera(0.8f));
				}

				this.randomPos = vector;
			}

			// thresholdOne falls in [0.25, 0.5) and thresholdTwo in [0.51, 0.76), so thresholdOne
			// is always the smaller of the two.
			thresholdOne = Random.value * 0.25f + 0.25f;
			thresholdTwo = Random.value * 0.25f + 0.51f;

			// The atan2 angle is measured from +x, so subtracting 90° points the instance's local
			// up axis along the line from start to finish.
			this.butterfly = Instantiate(sample, this.randomPos, Quaternion.Euler(0.0f, 0.0f, Mathf.Atan2((finishPos - randomPos).y, (finishPos - randomPos).x) * Mathf.Rad2Deg - 90.0f)) as GameObject;
		}

		public void moveButterflyRandom() {
			if (butterfly == null) {
				return;
			}

			flyTime += Time.deltaTime;
			if (flyTime > flyDuration) {
				// The new target lies within half a camera width of the camera centre on x, and
				// within half of orthographicSize on y.
				finishPos = new Vector3(Camera.main.transform.position.x + (Random.value - 0.5f) * (camera_utils.getCameraWidth()),
				                        Camera.main.transform.position.y + (Random.value - 0.5f) * (Camera.main.orthographicSize));
				flyTime = 0.0f;
				randomPos = this.butterfly.transform.position;

				this.butterfly.transform.rotation = Quaternion.Euler(0.0f, 0.0f, -90.0f + Mathf.Rad2Deg * Mathf.Atan2((finishPos - randomPos).y, (finishPos - randomPos).x));
			} else {
				// Between retargets, movement is a straight linear interpolation, with z kept at
				// zero.
				var p = Vector3.Lerp(randomPos, finishPos, flyTime / flyDuration);
				p.z = 0.0f;
				butterfly.transform.position = p;
			}
		}

		public bool moveButterfly(float deltaTime) {
			if (butterfly == null) {
				return true;
			}

			if (stopOnMiddle && flyTime > 0.5f * flyDuration) {
				return true;
			}

			lastDirection = lastDirectionTime > 0.33f ? (Random.value > 0.5f ? -1 : 1) : lastDirection;
			if (lastDirectionTime > 0.33f) {
				lastDirectionTime = 0.0f;
			} else {
				this.lastDirectionTime += deltaTime;
			}

			flyTime += deltaTime;
			var xIncrease = 0.0f;
			
			// The x path overshoots and then comes back. With a start x of 0, a finish x of 10,
			// thresholdOne 0.3 and thresholdTwo 0.6, x runs 0→6 over the first 30% of the time,
			// 6→3 until 60%, then 3→10.
			if (flyTime < thresholdOne * flyDuration) {
				xIncrease = Vector3.Lerp(randomPos, randomPos + (finishPos - randomPos) * thresholdTwo, flyTime / flyDuration / thresholdOne).x;
			} else if (flyTime > thresholdOne * flyDuration && flyTime < thresholdTwo * flyDuration) {
				xIncrease = Vector3.Lerp(randomPos + (finishPos - randomPos) * thresholdTwo, randomPos + (finishPos - randomPos) * thresholdOne, (flyTime / flyDuration - thresholdOne) / (thresholdTwo - thresholdOne)).x;
			} else if (flyTime > thresholdTwo * flyDuration) {
				xIncrease = Vector3.Lerp(randomPos + (finishPos - randomPos) * thresholdOne, finishPos, (flyTime / flyDuration - thresholdTwo) / (1.0f - thresholdTwo)).x;
			}
			xIncrease -= butterfly.transform.position.x;

			// y moves toward randomPos + finishPos over the first half of the flight, then comes
			// back down to finishPos, giving an arc.
			var yIncrease = flyTime < flyDuration * 0.5f ? (Vector3.Lerp(randomPos, randomPos + finishPos, 2.0f * flyTime / flyDuration).y) : (Vector3.Lerp(randomPos + finishPos, finishPos, 2.0f * (flyTime / flyDuration - 0.5f)).y);
			yIncrease -= butterfly.transform.position.y;

			var rotat = yIncrease;	// Yes indeed
			butterfly.transform.position += new Vector3(xIncrease, rotat);
			// The heading comes from this frame's step, so the sprite faces along its actual
			// motion.
			butterfly.transform.rotation = Quaternion.Euler(0.0f, 0.0f, -90.0f + Mathf.Rad2Deg * Mathf.Atan2(yIncrease, xIncrease));

			// Returns false once flyTime reaches flyDuration; mouse_2 treats that as the end of
			// the flight.
			return flyTime < flyDuration;
		}

		public void setFinishPosition(Vector3 newFinishPosition) {
			finishPos = newFinishPosition;
		}
	}
}
