/*
 * Builds a connect-the-dots figure from layers described in an XML asset, then runs it as a
 * sequence of named states. Start has prepareLayers turn each loaded texture into a sprite under
 * one container: tappable white points, yellow completed points, curve segments, an outline and a
 * solid figure. Update dispatches on the current state name: an optional star animation, task
 * audio, point completion (first on a timed schedule, then by the player tapping points in order),
 * fading the points into the outline, fading in the solid figure, and a closing clip. When no
 * states remain it finishes the episode and enables nextComponent.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Xml.Serialization;

public class point_spriter : AbstractEpisode
{
	#region Settable From Unity UI
	[SerializeField]
	private TextAsset xml;
	[SerializeField]
	private string resourcesFolderName;
	[SerializeField]
	private Vector3 manualCenterCorrection;
	[SerializeField]
	private float disappearDuration;
	[SerializeField]
	private MonoBehaviour nextComponent;
	[SerializeField]
	private bool deleteAllAtFinal;
	[SerializeField]
	private visual_manager visualManager;
	[SerializeField]
	private string taskResource;
	[SerializeField]
	private string wellDoneResource;
	/// <summary>
	/// Delays in seconds for points completed automatically: point k completes once the elapsed
	/// time exceeds the sum of entries 0..k, and an empty array leaves every point to the player.
	/// </summary>
	[SerializeField]
	private float[] pointsToComplete;
	[SerializeField]
	private GameObject stars;
	[SerializeField]
	private string starsTrigger;
	[SerializeField]
	private float starsTime;
	[SerializeField]
	private Vector3 gameStarsPosition;
	[SerializeField]
	private blink_object_alpha_hint hint;
	#endregion

	/// <summary>
	/// Divisor that turns the XML pixel coordinates into world units.
	/// </summary>
	[SerializeField]
	private float scale = 100;

	[SerializeField]
	private string incorrectActionResource = "incorrect_counting_stars";

	[SerializeField]
	private bool playEffects = true;

	private state_processor states = new state_processor();

	/// <summary>
	/// Update indexes these lists with the same number, so the i-th white, yellow and curve layers
	/// in the XML must correspond; curve i is shown when point i+1 completes, and the curve at the
	/// last point's index when the last point completes.
	/// </summary>
	private List<GameObject> whitePoints = new List<GameObject>();
	private List<GameObject> yellowPoints = new List<GameObject>();
	private List<GameObject> curveSprites = new List<GameObject> ();

	/// <summary>
	/// True while the timed completion phase runs; cleared once every scheduled point has
	/// completed.
	/// </summary>
	private bool weCountFirst;
	/// <summary>
	/// Counts from the first Update, including time spent in move_stars and play_task, so the
	/// pointsToComplete schedule starts before input is processed.
	/// </summary>
	private float totalTimeCounter = 0;

	private GameObject abris;
	private GameObject solid;
	private GameObject container;

	/// <summary>
	/// Index of the next point to complete; points can only be completed in ascending order.
	/// </summary>
	int currentPoint = 0;

	/// <summary>
	/// Starting at -1 makes the first process_input frame aim the hint at point 0.
	/// </summary>
	private int prevCurrentPointForHint = -1;

	void Start()
	{
		layers solidSprite = xml_utils.readLayerObjects (xml);
		// The returned vector is the figure's centre; subtracting it below puts that centre at
		// manualCenterCorrection.
		Vector3 maxY = prepareLayers(solidSprite);

		weCountFirst = pointsToComplete.Length > 0;

		if (stars)
		{
			// Shifting by the stars' offset from gameStarsPosition before parenting keeps the
			// figure where it would be without stars when the stars sit at gameStarsPosition, and
			// parenting makes it follow their animation.
			container.transform.position += stars.transform.position - gameStarsPosition;
			container.transform.parent = stars.transform;

			states.addState("move_stars");

			container.transform.position += manualCenterCorrection - maxY; 
		}
		else
		{
			container.transform.position = manualCenterCorrection - maxY; 
		}

		// Update dispatches on these names; play_number is not added here because it is inserted
		// only after a wrong tap.
		states.addState("play_task");
		states.addState("process_input");
		states.addState("disappear_points");
		states.addState("appear_solid");
		states.addState("play_welldone");

		if (hint)
		{
			hint_system.SetHints (new AbstractHint[]{hint});
		}
	}


	Vector3 prepareLayers(layers data)
	{
		// Top-left pivot: each position is the layer's top-left corner, which is why white point
		// colliders are offset by half the sprite size right and down.
		Vector2 pivot = new Vector2 (0, 1);
		container = new GameObject ("generic_points_container" );
		container.transform.position = Vector3.zero;

		// Raw bounds of every layer whose texture loaded, measured before the y flip.
		float MostYpos = float.NegativeInfinity, LessYpos = float.PositiveInfinity, MostXpos = float.NegativeInfinity, LessXpos = float.PositiveInfinity;
		foreach (var i in data)
		{
			Texture2D tex = Resources.Load(resourcesFolderName + "/" + i.name) as Texture2D;
			if (tex == null)
				continue;

			Sprite sprite = Sprite.Create (tex, new Rect (0, 0, float.Parse (i.width), float.Parse (i.heigth)), pivot);

			SpriteRenderer renderer = null;

			// coors holds x,y split at the last comma and divided by scale; with scale 100,
			// 300,150 gives (3, 1.5).
			Vector3 centerShiftFromOriginal = new Vector3 (int.Parse (i.coors.Substring(0,i.coors.LastIndexOf(","))) / scale, int.Parse(i.coors.Substring (i.coors.LastIndexOf (",") + 1)) / scale );


			MostYpos = Mathf.Max (MostYpos, centerShiftFromOriginal.y);
			LessYpos = Mathf.Min (LessYpos, centerShiftFromOriginal.y);

			MostXpos = Mathf.Max (MostXpos, centerShiftFromOriginal.x);
			LessXpos = Mathf.Min (LessXpos, centerShiftFromOriginal.x);

			// Names are tested in this order, so solid and abris take precedence over point, and a
			// point name that is neither yellow nor white becomes a curve segment.
			if (i.name.Contains ("solid"))
			{
				solid = new GameObject ("generic_solid_sprite");
				solid.transform.parent = container.transform;
				solid.transform.position = centerShiftFromOriginal;
				renderer = solid.AddComponent<SpriteRenderer> ();
				renderer.sortingOrder = 5;

				solid.SetActive (false);
			}
			else if (i.name.Contains ("abris")) 
			{
				abris = new GameObject ("generic_abris_sprite");
				abris.transform.parent = container.transform;
				abris.transform.position = centerShiftFromOriginal;
				renderer = abris.AddComponent<SpriteRenderer> ();
				renderer.sortingOrder = 1;

				abris.SetActive (false);
			}
			else if (i.name.Contains ("point")) 
			{
				if (i.name.Contains ("yellow")) 
				{
					GameObject point = new GameObject ("generic_" + i.name);
					point.transform.parent = container.transform;
					point.transform.position = centerShiftFromOriginal;

					renderer = point.AddComponent<SpriteRenderer> ();
					renderer.sortingOrder = 3;

					// The fade-out is prepared disabled; disappear_points enables it.
					disappear_object disappear = point.AddComponent<disappear_object> ();
					disappear.doDestroy = false;
					disappear.duration = disappearDuration;
					disappear.shaderColorToFade = "_Color";
					disappear.enabled = false;

					yellowPoints.Add (point);

					point.SetActive (false);
				}
				else if (i.name.Contains ("white")) 
				{
					GameObject point = new GameObject ("generic_" + i.name);
					point.transform.parent = container.transform;
					point.transform.position = centerShiftFromOriginal;
					renderer = point.AddComponent<SpriteRenderer> ();
					renderer.sortingOrder = 2;

					CircleCollider2D circle = point.AddComponent<CircleCollider2D> ();
					circle.center = new Vector2 (sprite.bounds.size.x * 0.5f, -sprite.bounds.size.y * 0.5f);
					circle.radius = sprite.bounds.size.x * 0.5f;

					whitePoints.Add(point);
				}
				else if (i.name.Contains ("point")) 
				{
					GameObject point = new GameObject ("generic_" + i.name);
					point.transform.parent = container.transform;
					point.transform.position = centerShiftFromOriginal;
					renderer = point.AddComponent<SpriteRenderer> ();
					renderer.sortingOrder = 0;

					curveSprites.Add (point);
					point.SetActive (false);
				}
			}


			if (renderer != null)
			{
				renderer.sortingLayerName = "Character";
				renderer.sprite = sprite;
			}
		}


		// Flipped y range of the created objects only; XML y grows downward, so each y becomes
		// MostYpos - y, e.g. MostYpos 4 and y 1 give 3.
		float MostMin = float.NegativeInfinity, LessMin = float.PositiveInfinity;

		foreach (var i in whitePoints)
		{
			i.transform.position = new Vector3 (i.transform.position.x, MostYpos - i.transform.position.y, i.transform.position.z);
			MostMin = Mathf.Max (i.transform.position.y, MostMin);
			LessMin = Mathf.Min (i.transform.position.y, LessMin);
		}

		foreach (var i in yellowPoints)
		{
			i.transform.position = new Vector3 (i.transform.position.x, MostYpos - i.transform.position.y, i.transform.position.z);
			MostMin = Mathf.Max (i.transform.position.y, MostMin);
			LessMin = Mathf.Min (i.transform.position.y, LessMin);
		}

		foreach (var i in curveSprites)
		{
			i.transform.position = new Vector3 (i.transform.position.x, MostYpos - i.transform.position.y, i.transform.position.z);
			MostMin = Mathf.Max (i.transform.position.y, MostMin);
			LessMin = Mathf.Min (i.transform.position.y, LessMin);
		}

		if (abris != null)
		{
			abris.transform.position = new Vector3 (abris.transform.position.x, MostYpos - abris.transform.position.y, abris.transform.position.z);
			MostMin = Mathf.Max (abris.transform.position.y, MostMin);
			LessMin = Mathf.Min (abris.transform.position.y, LessMin);
		}
		else
		{
			Debug.Log ("Point spriter: NO ABRIS SPRITE");
		}

		if (solid != null)
		{
			solid.transform.position = new Vector3 (solid.transform.position.x, MostYpos - solid.transform.position.y, solid.transform.position.z);
			MostMin = Mathf.Max (solid.transform.position.y, MostMin);
			LessMin = Mathf.Min (solid.transform.position.y, LessMin);
		}
		else
		{
			Debug.Log ("Point spriter: NO SOLID SPRITE");
		}


		// x uses the raw range and y the flipped range, giving the figure's centre in world space.
		return new Vector3 ((MostXpos + LessXpos)/2, (MostMin + LessMin)/2);
	}

	/// <summary>
	/// Cumulative delay for a point: sums entries 0..index, so {1, 0.5, 2} with index 1 gives 1.5;
	/// an index past the end gives the full sum.
	/// </summary>
	private float sumOfWaitTimesAtIndex(int index)
	{
		float sum = 0;
		for(int i = 0; i < pointsToComplete.Length; i++)
		{
			sum += pointsToComplete [i];

			if (i == index)
				break;
		}

		return sum;
	}

	void Update()
	{
		states.updateTime (Time.deltaTime);
		totalTimeCounter += Time.deltaTime;
		if (states.noStates())
		{
			FinishEpisode();
			if (deleteAllAtFinal)
			{
				Destroy(container);
			}

			if(nextComponent)
			{
				nextComponent.enabled = true;
			}
			return;
		}

		if (states.stateName () == "move_stars")
		{
			if (states.firstPass ())
			{
				stars.GetComponent<Animator> ().SetTrigger (starsTrigger);
			}

			states.checkStateTime (starsTime);
			return;
		}


		if (states.stateName () == "play_task")
		{
			// Task audio starts and the state ends in the same frame, so input is processed while
			// the task is still playing.
			if (states.firstPass () && visualManager != null && taskResource != string.Empty) 
			{
				visualManager.play (taskResource, 0, float.MaxValue);

			}

			states.nextState (true);
			return;
		}

		if (states.stateName () == "play_welldone")
		{
			if (states.firstPass () && visualManager != null && wellDoneResource != string.Empty) 
			{
				visualManager.play (wellDoneResource, 0, float.MaxValue);
			}

			if (visualManager != null && wellDoneResource != string.Empty) {
				// Holds this state for the clip's length so the episode ends only after it has
				// played.
				states.checkStateTime (visualManager.length (wellDoneResource));
			} else {
				states.nextState (true);
			}

			return;
		}

		if (states.stateName () == "process_input") {
			if (weCountFirst)
			{
				// At most one point completes per frame; with {2, 1}, point 0 completes after 2 s
				// and point 1 after 3 s of total time, and later points are left to the player.
				if (sumOfWaitTimesAtIndex(currentPoint) < totalTimeCounter)
				{
					Destroy(whitePoints[currentPoint].GetComponent<CircleCollider2D>());
					whitePoints[currentPoint].SetActive(false);
					yellowPoints[currentPoint].SetActive(true);

					if (currentPoint > 0)
					{
						curveSprites[currentPoint - 1].SetActive(true);
					}

					// Last point: show the closing curve and leave process_input.
					if (currentPoint == whitePoints.Count - 1)
					{
						curveSprites[currentPoint].SetActive(true);
						states.nextState (true);
					}

					currentPoint++;
				}

				// All scheduled points are done, so later frames fall through to tap handling.
				if (currentPoint == pointsToComplete.Length)
				{
					weCountFirst = false;
				}

				return;
			}

			if (hint && prevCurrentPointForHint != currentPoint)
			{
				// The hint is retargeted only when the expected point changes, and the current
				// hint is disabled at that moment.
				hint.objectToBlink = whitePoints[currentPoint];
				hint_system.DisableCurrentHint ();
				prevCurrentPointForHint = currentPoint;
			}


			if (Input.GetMouseButtonDown (0))
			{
				Vector3 realPosOProbel = Camera.main.ScreenToWorldPoint (Input.mousePosition);
				Collider2D[] touched = Physics2D.OverlapPointAll (new Vector2 (realPosOProbel.x, realPosOProbel.y));

				foreach (var i in touched)
				{
					int index = whitePoints.FindIndex (x => x == i.gameObject);
					// Only the expected point counts; a tap on any other white point falls through
					// to the wrong-tap handling below.
					if (index >= 0 && currentPoint == index)
					{
						currentPoint++;

						Destroy(whitePoints[index].GetComponent<CircleCollider2D>());
						whitePoints[index].SetActive(false);
						yellowPoints[index].SetActive(true);

						if (index > 0)
						{

							curveSprites[index - 1].SetActive(true);
						}

						if (index == whitePoints.Count - 1)
						{
							curveSprites[index].SetActive(true);
							states.nextState (true);
						}

						if (visualManager != null)
						{
							if(playEffects)
								visualManager.playSoundEffect("sturry_sky_select_point", 0.25f);

							// Plays the resource named by the 1-based point number, e.g. tapping
							// index 2 plays "3".
							visualManager.play((index + 1).ToString(), 0, float.MaxValue);
						}

						return;
					}
				}

				bool containsAnyWhitePoint = false;
				foreach (var i in touched)
				{
					if (whitePoints.Find (x => x == i.gameObject))
					{
						containsAnyWhitePoint = true;
						break;
					}

				}


				// Taps on nothing white are ignored; a wrong white point plays the error clip and
				// switches to the temporary play_number state.
				if (containsAnyWhitePoint && visualManager != null)
				{
					if (incorrectActionResource != string.Empty)
					{
						visualManager.play (incorrectActionResource, 0, float.MaxValue);
						states.insertState ("play_number");
						states.moveTo ("play_number");
						return;
					}
				}
			}
		}

		// Waits for the error clip to end, then plays the number of the expected point and returns
		// to input; visualManager is non-null here because this state is entered only when it is
		// set.
		if (states.stateName () == "play_number") {
			if (!visualManager.isPlaying (incorrectActionResource)) {
				visualManager.play ((currentPoint+1) + "", 0, float.MaxValue);
				states.removeCurrentState ();
				states.moveTo ("process_input");
			}
			return;
		}

		if (states.stateName() == "disappear_points")
		{
			if (states.firstPass())
			{
				if (hint)
				{
					hint_system.ClearHints ();
				}
					
				// Curves are hidden and the outline shown while the yellow points fade.
				foreach (var i in curveSprites)
				{
					i.SetActive(false);
				}

				if (abris != null)
					abris.SetActive (true);


				foreach(var i in yellowPoints)
				{
					i.GetComponent<disappear_object> ().enabled = true;
				}
			}


			// No return follows, so if the state has already moved to appear_solid, that branch
			// starts in this same frame.
			states.checkStateTime (disappearDuration);
		}

		if (states.stateName() == "appear_solid") 
		{
			if (states.firstPass ()) 
			{
				if (abris != null)
				{
					// Cross-fade: the outline fades out while the solid figure fades in over the
					// same duration.
					disappear_object disappear = abris.AddComponent<disappear_object>();
					disappear.duration = disappearDuration;
					disappear.shaderColorToFade = "_Color";
					disappear.doDestroy = false;
					disappear.enabled = true;
				}

				if (solid != null)
					solid.SetActive (true);

				if (visualManager && playEffects)
					visualManager.playSoundEffect ("sturry_sky_gathered_figure", 0.25f);

				if (solid != null)
				{
					appear_object appear = solid.AddComponent<appear_object>();
					appear.duration = disappearDuration;
					appear.shaderColorToFade = "_Color";
					appear.enabled = true;
				}
			}

			states.checkStateTime (disappearDuration);
		}
	}
}
