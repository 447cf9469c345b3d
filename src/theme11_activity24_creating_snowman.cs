/*
 * Runs a snowman-dressing activity in which each "choose" state shows one category of parts and a
 * tap on a part clones it onto the snowman, then moves on to the next category. Start builds the
 * category list and the target positions, keeps a hidden spare clone of every part, and queues the
 * states that Update then drives frame by frame. The restart button destroys the placed clones and
 * the live parts, swaps in the spare set and clones a new spare. The final button plays "amazing",
 * and a reward state runs before the scene change is requested once no states remain.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class theme11_activity24_creating_snowman : MonoBehaviour
{
	/// <summary>
	/// Filled in the same order as the choose states added in Start, so states.stateNumber()
	/// indexes the current category directly.
	/// </summary>
	private List<GameObject[]> objectsArrays = new List<GameObject[]>();
	/// <summary>
	/// One world position per entry of objectsPositions, read as five slots per category, which
	/// gives the stateNumber * 5 + digit - 1 indexing used when a part is picked.
	/// </summary>
	private List<Vector3> places = new List<Vector3>();
	private state_processor states = new state_processor();
	/// <summary>
	/// Inactive spare clones of objectsArrays with the same layout, swapped in by reset.
	/// </summary>
	private List<GameObject[]> objectsArraysCopy = new List<GameObject[]>();
	/// <summary>
	/// Clones placed on the snowman; reset destroys them and empties the list.
	/// </summary>
	private List<GameObject> alreadyAddedObjects = new List<GameObject>();
	
	public GameObject createScene;
	public GameObject boardObject;
	public GameObject snowman;
	public GameObject redArrow;
	public GameObject[] hats;
	public GameObject[] eyes;
	public GameObject[] noses;
	public GameObject[] mouthes;
	public GameObject[] scarves;
	public float[] arrowYPositions;
	public Vector2[] objectsPositions; // (< 0 for left), (> 0 for right)
	public Vector3 overallCorrection;
	public float waitDuration;
	public Collider2D finalButton;
	public Collider2D restartButton;
	public List<AbstractHint> hints;
	/// <summary>
	/// Counts the parts picked so far and indexes hints, so hints needs an entry for each choose
	/// state reached; reset sets it back to 0.
	/// </summary>
	private int current_hint;
	
	private bool startSpeech;
	/// <summary>
	/// Set when the final button is pressed; wait_final moves on to wait_amazing only after
	/// "amazing" has stopped playing.
	/// </summary>
	private bool gotoFinal;
	
	/// <summary>
	/// Clones every object at its current position and rotation and deactivates the clone, keeping
	/// the same list and array shape, so the result can replace the live arrays without further
	/// setup.
	/// </summary>
	private List<GameObject[]> saveObjectsCopy(List<GameObject[]> what)
	{
		List<GameObject[]> result = new List<GameObject[]>();
		foreach (var currentArray in what)
		{
			List<GameObject> array = new List<GameObject>();
			foreach (var currentObject in currentArray)
			{
				GameObject currentCopy = Instantiate(currentObject, currentObject.transform.position, currentObject.transform.rotation) as GameObject;
				currentCopy.SetActive(false);
				array.Add(currentCopy);
			}
			result.Add(array.ToArray());
		}
		return result;
	}
	
	// Use this for initialization
	void Start()
	{
		// Sets up the scene change that Update requests once the state list is empty.
		scene_event_dispatcher.SetupNextSceneLoad("gf_theme12", -1);
		createScene.SetActive(true);
		
		objectsArrays.Add(hats);
		objectsArrays.Add(eyes);
		objectsArrays.Add(noses);
		objectsArrays.Add(mouthes);
		objectsArrays.Add(scarves);
		
		foreach (var objectPosition in objectsPositions)
		{
			// Offsets are added to the snowman's x and y, and z is kept. Example: snowman at (1,
			// 2, 0) with offset (-0.5, 1) gives (0.5, 3, 0).
			places.Add(new Vector3(snowman.transform.position.x + objectPosition.x, objectPosition.y + snowman.transform.position.y, snowman.transform.position.z));
		}
		
		// Taken here, after the arrays are filled, so that reset always has a full spare set.
		objectsArraysCopy = saveObjectsCopy(objectsArrays);
		
		// This order must match objectsArrays and arrowYPositions, since all three are indexed by
		// the state number.
		states.addState("choose_hat");
		states.addState("choose_eyes");
		states.addState("choose_nose");
		states.addState("choose_mouth");
		states.addState("choose_scarf");
		states.addState("wait_final");
		
		// Hats stay visible for the first state, and each other category is shown by the first
		// pass of its own state.
		activateObjects(eyes, false);
		activateObjects(noses, false);
		activateObjects(mouthes, false);
		activateObjects(scarves, false);
	}
	
	private void activateObjects(GameObject[] array, bool activeState = true)
	{
		foreach (var gameObject in array)
		{
			gameObject.SetActive(activeState);
		}
	}

	// Update is called once per frame
	void Update()
	{
		// startSpeech makes the help prompt play only on the first frame.
		if (!startSpeech)
		{
			gameObject.GetComponent<visual_manager>().play("help_choose");
			startSpeech = true;
		}
		
		states.updateTime(Time.deltaTime);
		
		if (states.noStates())
		{
			scene_event_dispatcher.RequestSceneChange();
		}
		else if (states.stateName() == "wait_final")
		{
			// Entering wait_final hides the board and arrow, and a restart from here shows them
			// again.
			if (states.firstPass())
			{
				boardObject.SetActive(false);
				redArrow.SetActive(false);
			}
			if (Input.GetMouseButtonDown(0))
			{
				Vector3 worldTouchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				Collider2D touchCollider = Physics2D.OverlapPoint(new Vector2(worldTouchPos.x, worldTouchPos.y));
				if (touchCollider == null)
				{
					return;
				}
				
				if (touchCollider == restartButton)
				{
					reset();
					boardObject.SetActive(true);
					redArrow.SetActive(true);
					states.moveTo("choose_hat");
				}
				else if (touchCollider == finalButton)
				{
					gameObject.GetComponent<visual_manager>().play("amazing");
					gotoFinal = true;
					// Returning skips the gotoFinal check on this frame, so "amazing" has started
					// before isPlaying is checked.
					return;
				}
			}
			
			if (!gameObject.GetComponent<visual_manager>().isPlaying("amazing") && gotoFinal)
			{
				// The wait_amazing state is added to the list only now and then entered, so the
				// reward follows the clip.
				states.insertState("wait_amazing");
				states.moveTo("wait_amazing");	
			}
		}
		else if (states.stateName() == "wait_amazing")
		{
			if (states.firstPass())
			{
				rewards_system.GetInstance().Reward(reward_enum.Game_24);
			}
			// Advances only once the rewards system reports it is no longer rewarding.
			states.nextState(!rewards_system.GetInstance().IsPlayerRewardingNow());
		}			
		else if (states.stateName().StartsWith("choose"))
		{
			if (states.firstPass())
			{
				// The first pass shows this category's parts, moves the arrow to the y value at
				// the same index and sets a single hint.
				activateObjects(objectsArrays[states.stateNumber()], true);
				Vector3 newArrowPosition = redArrow.transform.position;
				newArrowPosition.y = arrowYPositions[states.stateNumber()];
				redArrow.transform.position = newArrowPosition;
				
				hint_system.SetHints(new [] { hints[current_hint] });
			}
			
			if (Input.GetMouseButtonDown(0))
			{
				Vector3 worldTouchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				Collider2D touchCollider = Physics2D.OverlapPoint(new Vector2(worldTouchPos.x, worldTouchPos.y));
				if (touchCollider == null)
				{
					return;
				}
				
				if (touchCollider == restartButton)
				{
					// reset has already replaced objectsArrays, so the first pass of choose_hat
					// activates the fresh hats.
					reset();
					states.moveTo("choose_hat");
				}
				else if (touchCollider == finalButton)
				{
					// Hides the current category and skips any remaining categories by jumping to
					// wait_final.
					activateObjects(objectsArrays[states.stateNumber()], false);
					states.moveTo("wait_final");
					gameObject.GetComponent<visual_manager>().play("amazing");
					gotoFinal = true;
					return;
				}
				else if (touchCollider.GetComponent<p1t11_snowman_part>() != null)
				{
					string word = touchCollider.gameObject.name;
					// Keeps only the digits of the object's name, for example "hat3" gives "3";
					// int.Parse needs at least one digit here.
					string word_number = new string(word.Where(symbol => symbol >= '0' && symbol <= '9').ToArray());
					// Example: choose_nose is state 2, so part "nose3" gives 2 * 5 + 3 - 1 = 12.
					int position_index = states.stateNumber() * 5 + int.Parse(word_number) - 1;
					GameObject newObject = Instantiate(touchCollider.gameObject, places[position_index] + overallCorrection, Quaternion.identity) as GameObject;
					alreadyAddedObjects.Add(newObject);
					// Removing the marker from the clone means a later tap on the placed part
					// fails the p1t11_snowman_part check and is ignored.
					Destroy(newObject.GetComponent<p1t11_snowman_part>());
					activateObjects(objectsArrays[states.stateNumber()], false);
					// Moving to the next choose state lets its first pass show the next category
					// and set the next hint.
					states.nextState(true);
					hint_system.ClearHints();
					current_hint++;
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the activity to its starting layout: the hints are cleared, the live and placed
	/// parts are destroyed, the spare set becomes live and a new spare is cloned from it.
	/// </summary>
	private void reset()
	{
		gotoFinal = false;
		
		current_hint = 0;
		hint_system.ClearHints();
		
		foreach (GameObject[] array in objectsArrays)
		{
			foreach (GameObject objectToDestroy in array)
			{
				Destroy(objectToDestroy);
			}
		}
		foreach (GameObject objectToDestroy in alreadyAddedObjects)
		{
			Destroy(objectToDestroy);
		}
		alreadyAddedObjects.Clear();
		
		objectsArrays = objectsArraysCopy;
		// The new spare is cloned from the set that just became live, so every restart still has
		// an unused copy.
		objectsArraysCopy = saveObjectsCopy(objectsArrays);

		foreach (var array in objectsArrays)
		{
			foreach (var gameObject in array)
			{
				// Gives every part the marker component again so that taps recognise it, and skips
				// parts that already have one.
				if (gameObject.GetComponent<p1t11_snowman_part>() == null)
				{
					gameObject.AddComponent<p1t11_snowman_part>();
				}
			}
		}
	}
}
