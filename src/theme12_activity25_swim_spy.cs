/*
 * Runs an underwater activity. The character swims down into view, then the player must find a
 * fish, then a shell, shrimp or starfish, then the octopus, and finally a shark sequence plays
 * before the component hands over to theme12_activity26_subtracting. FishGenerator and
 * BubbleGenerator are updated every frame: they spawn objects at the camera edges, move them and
 * destroy them once they leave the view. Each spy state calls checkTouch with its targets and with
 * the shared incorrect list. A correct tap rewards the player and advances. A wrong tap plays
 * "try_again" and inserts a temporary incorrect_ state, which replays the prompt and returns to
 * the spy state.
 */
using System.Collections.Generic;
using UnityEngine;

public class theme12_activity25_swim_spy : MonoBehaviour
{
	// background scene
	public GameObject swimScene;
	public GameObject mouseSwimming;
	public GameObject backgroundWater;
	public Vector2 moveSpeed;
	// so scene
	public GameObject spyScene;
	public GameObject textObject;
	public GameObject[] fishPrefabs;
	public GameObject[] bubblePrefabs;
	public GameObject[] shellsShrimpsStarfishes;
	public GameObject octopusObject;
	public create_fader_hint spyFishHint;
	public create_fader_hint spyStarHint;
	public create_fader_hint spySquidHint;
	public hints_sequence fishHints;
	public hints_sequence starHints;
	public hints_sequence squidHints;
	public float fishSpeed;
	public float bubbleSpeed;
	state_processor states = new state_processor();
	/// <summary>
	/// Bounds of the water background, used to fit the camera and to stop the camera from following
	/// below the water.
	/// </summary>
	private Bounds underwaterBounds;
	FishGenerator fishGenerator = new FishGenerator();
	BubbleGenerator bubbleGenerator = new BubbleGenerator();
	List<GameObject> shrimpsList = new List<GameObject>();
	List<GameObject> octopusList = new List<GameObject>();
	// scene ocean_shark
	public Animator swimAnimator;
	public Vector2 turnCorrection;
	public GameObject shark1Prefab;
	public GameObject shark2Prefab;
	public float rotateSpeed;
	public float sharkRotateSpeed;
	public float fallSpeed;
	public float sharkWaitTime;
	private GameObject shark;
	private List<GameObject> incorrect = new List<GameObject>();
	public Vector2 sharkSpeed;
	
	// Use this for initialization
	void Start()
	{
		swimScene.SetActive(true);
		
		underwaterBounds = parallaxer.getObjectBounds(backgroundWater, true);
		Camera.main.orthographicSize = camera_utils.getCameraOrthographicSizeByWidth(underwaterBounds.size.x);
		// Places the top of the camera view on the top edge of the water.
		Camera.main.transform.position = new Vector3(0, underwaterBounds.center.y + underwaterBounds.extents.y - Camera.main.orthographicSize, Camera.main.transform.position.z);
		
		// Puts the character one sprite height below the top of the view, and its existing y is
		// kept as an extra offset.
		mouseSwimming.transform.position = new Vector3(mouseSwimming.transform.position.x, Camera.main.transform.position.y + Camera.main.orthographicSize - mouseSwimming.GetRendererBounds().size.y + mouseSwimming.transform.position.y, mouseSwimming.transform.position.z);
		
		fishGenerator.fishPrefabs = fishPrefabs;
		// Three fish exist from the start and one more is added every 2 seconds.
		fishGenerator.initFishes = 3;
		fishGenerator.newFishTime = 2;
		fishGenerator.fishSpeed = new Vector3(fishSpeed, 0);
		fishGenerator.init();
		
		bubbleGenerator.bubblePrefabs = bubblePrefabs;
		bubbleGenerator.newBubbleTime = 1;
		bubbleGenerator.bubbleSpeed = new Vector2(0, bubbleSpeed);
		
		// The shells, shrimps and starfish are the targets in spy_S and count as wrong answers in
		// the other spy states.
		foreach (GameObject theObject in shellsShrimpsStarfishes)
		{
			shrimpsList.Add(theObject);
		}
		octopusList.Add(octopusObject);
		
		states.addState("swim_free");
		states.addState("spy_F");
		states.addState("spy_S");
		states.addState("spy_O");
		states.addState("run_shark!");
	}
	
	void setText(string text)
	{
		textObject.GetComponent<GUIText>().text = text;
	}
	
	void play(string resource)
	{
		gameObject.GetComponent<visual_manager>().play(resource);
	}
	
	float length(string resource)
	{
		return gameObject.GetComponent<visual_manager>().length(resource);
	}

	// Update is called once per frame
	void Update()
	{
		fishGenerator.update();
		bubbleGenerator.update();
		
		states.updateTime(Time.deltaTime);
		
		// Once every state is done, the swim scene is hidden, every fish and bubble is destroyed,
		// and control passes to the next activity.
		if (states.noStates())
		{
			swimScene.SetActive(false);
			
			foreach (var fish in fishGenerator.getFishObjects())
			{
				Destroy(fish.gameObject);
			}
			foreach (var bubble in bubbleGenerator.getBubbles())
			{
				Destroy(bubble);
			}
			
			GetComponent<theme12_activity26_subtracting>().enabled = true;
			this.enabled = false;
		}
		else if (states.stateName() == "swim_free")
		{
			if (states.firstPass())
			{
				spyScene.SetActive(true);
			}
			
			Vector3 moveVector = new Vector3(Time.deltaTime * moveSpeed.x, Time.deltaTime * moveSpeed.y, 0);
			mouseSwimming.transform.position += moveVector;
			// The camera follows only while the bottom of its view is above the bottom of the
			// water.
			if (Camera.main.transform.position.y - Camera.main.orthographicSize > underwaterBounds.center.y - underwaterBounds.size.y * 0.5f)
			{
				Camera.main.transform.position += moveVector;
			}
			
			// When the character's centre drops below the centre of the view, the turn animation
			// is triggered and the fish search begins.
			if (mouseSwimming.GetRendererBounds().center.y < Camera.main.transform.position.y)
			{
				swimAnimator.SetTrigger("turn");
				states.nextState(true);
			}
		}
		else if (states.stateName() == "spy_F")
		{
			if (states.firstPass())
			{
				// The prompt is skipped if "spy_fish" is still playing, which is the clip that
				// incorrect_F plays before returning here.
				if (!gameObject.GetComponent<visual_manager>().isPlaying("spy_fish"))
				{
					play("starting_F");
				}
				hint_system.SetHints(new [] { fishHints });
				
				// Built once here because the targets are the fish, while the wrong answers do not
				// change; spy_S and spy_O rebuild the list every frame because the fish come and
				// go.
				incorrect.Clear();
				incorrect.AddRange(shrimpsList);
				incorrect.AddRange(octopusList);
			}
			
			if (fishGenerator.getFishObjects().Count > 0)
			{
				// Each frame offers the hint a random fish that currently exists, and
				// changeTargetIfPossible decides whether to switch to it.
				spyFishHint.changeTargetIfPossible(fishGenerator.getFishObjects()[Random.Range(0, fishGenerator.getFishObjects().Count)]);
			}
			
			// Taps are ignored while a reward is being shown.
			if (rewards_system.IsRewardingNow())
			{
				return;
			}
			checkTouch(fishGenerator.getFishObjects(), incorrect, "incorrect_F", reward_enum.Game_25_1);
		}
		else if (states.stateName() == "incorrect_F")
		{
			if (!gameObject.GetComponent<visual_manager>().isPlaying(null))
			{
				gameObject.GetComponent<visual_manager>().play("spy_fish", 2);
				// The temporary state is removed before leaving it, so a later wrong tap inserts
				// it again from scratch.
				states.removeCurrentState();
				states.moveTo("spy_F");
			}
		}
		else if (states.stateName() == "spy_S")
		{
			if (states.firstPass())
			{
				hint_system.SetHints(new [] { starHints });
				if (!gameObject.GetComponent<visual_manager>().isPlaying("starting_S"))
				{
					play("starting_S");
				}
			}
			
			incorrect.Clear();
			incorrect.AddRange(fishGenerator.getFishObjects());
			incorrect.AddRange(octopusList);
			
			if (rewards_system.IsRewardingNow())
			{
				return;
			}
			checkTouch(shrimpsList, incorrect, "incorrect_S", reward_enum.Game_25_2);
		}
		else if (states.stateName() == "incorrect_S")
		{
			if (!gameObject.GetComponent<visual_manager>().isPlaying(null))
			{
				gameObject.GetComponent<visual_manager>().play("starting_S", 1.5f);
				states.removeCurrentState();
				states.moveTo("spy_S");
			}
		}
		else if (states.stateName() == "spy_O")
		{
			if (states.firstPass())
			{
				hint_system.SetHints(new [] { squidHints });
				if (!gameObject.GetComponent<visual_manager>().isPlaying("starting_O"))
				{
					play("starting_O");
				}
			}
			
			incorrect.Clear();
			incorrect.AddRange(fishGenerator.getFishObjects());
			incorrect.AddRange(shrimpsList);
			
			if (rewards_system.IsRewardingNow())
			{
				return;
			}
			checkTouch(octopusList, incorrect, "incorrect_O", reward_enum.Game_25_3);
		}
		else if (states.stateName() == "incorrect_O")
		{
			if (!gameObject.GetComponent<visual_manager>().isPlaying(null))
			{
				gameObject.GetComponent<visual_manager>().play("starting_O", 2);
				states.removeCurrentState();
				states.moveTo("spy_O");
			}
		}
		else if (states.stateName() == "run_shark!")
		{
			if (states.firstPass())
			{
				play("ocean_bottom");
				
				Instantiate(shark1Prefab);
				
				swimAnimator.SetTrigger("back");
				// Rotates the character's grandparent by 180 degrees about the sprite's centre,
				// then shifts it by turnCorrection.
				swimAnimator.transform.parent.parent.RotateAround(swimAnimator.gameObject.GetRendererBounds().center, Vector3.back, 180);
				swimAnimator.transform.parent.parent.position += new Vector3(turnCorrection.x, turnCorrection.y);
			}
			
			// The character starts falling after 35% of sharkWaitTime. Example: with sharkWaitTime
			// 4, it falls from 1.4 s and the second shark appears at 4 s.
			if (states.stateTime() > 0.35f * sharkWaitTime)
			{
				mouseSwimming.transform.position += new Vector3(0, fallSpeed * Time.deltaTime);
			}
			
			if (states.stateTime() > sharkWaitTime && shark == null)
			{
				shark = Instantiate(shark2Prefab) as GameObject;
			}
			
			if (shark != null)
			{
				// The sequence ends only when the second shark is outside the view and more than a
				// second has passed after sharkWaitTime.
				if (!shark.GetRendererBounds().Intersects(camera_utils.getCameraBounds()))
				{
					if (states.stateTime() > sharkWaitTime + 1)
					{
						states.nextState(true);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Acts only on the frame of a mouse press. Every collider under the point is checked for a
	/// target before any is checked for a wrong answer, so a tap that covers both counts as
	/// correct, and a tap on neither does nothing.
	/// </summary>
	private void checkTouch(List<GameObject> touchable, List<GameObject> incorrectTouches, string stateForIncorrect, reward_enum reward)
	{
		if (Input.GetMouseButtonDown(0))
		{
			Vector3 worldTouchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Collider2D[] touchColliders = Physics2D.OverlapPointAll(new Vector2(worldTouchPos.x, worldTouchPos.y));
			foreach (var collider in touchColliders)
			{
				if (touchable.Find(x => x == collider.gameObject) != null)
				{
					hint_system.ClearHints();
					states.nextState(true);
					rewards_system.GetInstance().Reward(reward);
					return;
				}
			}
			foreach (var collider in touchColliders)
			{
				if (incorrectTouches.Find(x => x == collider.gameObject) != null)
				{
					gameObject.GetComponent<visual_manager>().play("try_again");
					// The incorrect state is inserted and then entered, and it moves back to the
					// spy state after its prompt.
					states.insertState(stateForIncorrect);
					states.moveTo(stateForIncorrect);
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// Keeps the live fish together with their horizontal speeds.
	/// </summary>
	private class FishGenerator
	{
		private class FishInfo
		{
			public GameObject fish;
			public float speed;
			
			public FishInfo(GameObject theFish, float theSpeed)
			{
				fish = theFish;
				speed = theSpeed;
			}
			
			/// <summary>
			/// A fish counts as gone when its renderer bounds no longer intersect the camera
			/// bounds.
			/// </summary>
			public bool isInvisible()
			{
				return !fish.GetRendererBounds().Intersects(camera_utils.getCameraBounds());
			}
		}
		public GameObject[] fishPrefabs;
		public Vector2 fishSpeed;
		public float newFishTime;
		public int initFishes;
		private float fishCurrentTime;
		private float nextFishTime;
		private List<FishInfo> fishes = new List<FishInfo>();
		
		public void init()
		{
			for (int i = 0; i < initFishes; i++)
			{
				createOneFish();
			}
		}
		
		private void createOneFish()
		{
			// A value above 0.5 spawns the fish at the left edge moving right, and any other value
			// spawns it at the right edge moving left.
			float rightOrLeft = Random.value;
			Vector3 position = new Vector3(Camera.main.transform.position.x +
				(rightOrLeft > 0.5f ? -camera_utils.getCameraWidth() * 0.5f : camera_utils.getCameraWidth() * 0.5f),
				Camera.main.transform.position.y + (Random.value - 0.5f) * 2 * Camera.main.orthographicSize,
				0);
			fishes.Add(new FishInfo(Instantiate(fishPrefabs[Mathf.FloorToInt(Random.value * fishPrefabs.Length)]) as GameObject,
				(rightOrLeft > 0.5f ? fishSpeed.x : -fishSpeed.x) * (Random.value + 1) * 0.5f));
			// A fish moving left is mirrored on x, and its y and z scale are set to 1.
			if (fishes[fishes.Count - 1].speed < 0)
			{
				fishes[fishes.Count - 1].fish.transform.localScale = new Vector3(-fishes[fishes.Count - 1].fish.transform.localScale.x, 1, 1);
			}
			// The fish is pushed a quarter of its width outward, so its centre lies off-screen but
			// part of it still overlaps the view, and isInvisible is not true at once.
			fishes[fishes.Count - 1].fish.transform.position = position + new Vector3((rightOrLeft > 0.5f ? -1 : 1) * fishes[fishes.Count - 1].fish.GetRendererBounds().size.x * 0.25f, 0, 0);
			// Adds a collider matching the renderer bounds, so that checkTouch can hit the fish.
			BoxCollider2D collider = fishes[fishes.Count - 1].fish.AddComponent<BoxCollider2D>();
			collider.center = Vector3.zero;
			collider.size = collider.gameObject.GetRendererBounds().size;
		}
		
		/// <summary>
		/// Moves every fish, then removes the invisible ones in a separate loop because the list
		/// cannot change during its own foreach. nextFishTime starts at 0, so the first call spawns
		/// a fish, and at most one fish is spawned per call.
		/// </summary>
		public void update()
		{
			fishCurrentTime += Time.deltaTime;
			List<FishInfo> toDestroy = new List<FishInfo>();
			foreach (var fishInfo in fishes)
			{
				fishInfo.fish.transform.position += new Vector3(fishInfo.speed * Time.deltaTime, 0, 0);
				if (fishInfo.isInvisible())
				{
					toDestroy.Add(fishInfo);
				}
			}
			foreach (var fishInfo in toDestroy)
			{
				Destroy(fishInfo.fish);
				fishes.Remove(fishInfo);
			}
			if (fishCurrentTime > nextFishTime)
			{
				createOneFish();
				nextFishTime += newFishTime;
			}
		}
		
		/// <summary>
		/// Returns a new list on each call, so callers can keep it while fishes changes.
		/// </summary>
		public List<GameObject> getFishObjects()
		{
			List<GameObject> resultList = new List<GameObject>();
			foreach (var fishInfo in fishes)
			{
				resultList.Add(fishInfo.fish);
			}
			return resultList;
		}
	}
	
	public class BubbleGenerator
	{
		public GameObject[] bubblePrefabs;
		public Vector2 bubbleSpeed;
		public float newBubbleTime;
		private float currentBubbleTime;
		private float nextBubbleTime;
		private List<GameObject> bubbles = new List<GameObject>();
		
		public void update()
		{
			currentBubbleTime += Time.deltaTime;
			List<GameObject> toDestroy = new List<GameObject>();
			foreach (var bubble in bubbles)
			{
				bubble.transform.position += new Vector3(0, Time.deltaTime * bubbleSpeed.y, 0);
				if (!bubble.renderer.bounds.Intersects(camera_utils.getCameraBounds()))
				{
					toDestroy.Add(bubble);
				}
			}
			foreach (var bubble in toDestroy)
			{
				bubbles.Remove(bubble);
				Destroy(bubble);
			}
			// Spawns at the bottom edge of the view at a random x within its width, with the same
			// timing rule as the fish.
			if (currentBubbleTime > nextBubbleTime)
			{
				Vector3 position = new Vector3(Camera.main.transform.position.x + camera_utils.getCameraWidth() * (Random.value - 0.5f),
					Camera.main.transform.position.y - Camera.main.orthographicSize,
					0);
				bubbles.Add(Instantiate(bubblePrefabs[Mathf.FloorToInt(bubblePrefabs.Length * Random.value)], position, Quaternion.identity) as GameObject);
				nextBubbleTime += newBubbleTime;
			}
		}
		
		public List<GameObject> getBubbles()
		{
			// Returns the live list itself rather than a copy, unlike getFishObjects.
			return bubbles;
		}
	}
}
