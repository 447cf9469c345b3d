/*
 * Runs the sushi chessboard activity: Start builds an 8×8 board centred on the main camera, then
 * mainLoop plays four scenes in order. In each scene the player touches, step by step, the cell
 * Cheddar should go to next, and Cheddar then walks there. Cells and world positions are converted
 * both ways through the same camera-centred grid. The first two scenes highlight the target cell;
 * later ones speak the direction and set a hint.
 */
using System.Collections;
using System.Collections.Generic;
using Theme4Auxiliary;
using UnityEngine;

public class theme4_activity12_sushi : MonoBehaviour 
{
	[SerializeField] private GameObject boardCellLightPrefab;
	[SerializeField] private GameObject boardCellDarkPrefab;
	[SerializeField] private GameObject sushiObject;
	[SerializeField] private GameObject prevSceneObject;
	[SerializeField] private GameObject sceneObject;
	[SerializeField] private GameObject chedderObject;
	[SerializeField] private float chedderMoveDuration;
	[SerializeField] private float zoomDuration;
	[SerializeField] private AbstractHint firstLevelHint;
	[SerializeField] private highlight_game_objects_hint secondLevelHint;
	
	private IGameObjectHighlight highlightedCell;
	private List<List<ChessCellInfo>> chessboard;
	private List<SushiSceneInfo> sushiScenes;
	private int currentSceneNumber;
	private int currentSceneStep;
	private float boardWidth;
	private visual_manager visualManager;
	/// <summary>
	/// Each compass direction maps to a grid step in (i, j), the Z angle in degrees Cheddar is
	/// turned to face it, and the sound ID spoken for it; a direction missing here makes
	/// getDirectionInfo throw.
	/// </summary>
	private Dictionary<Directions, DirectionInfo> directionInfoMap 
		= new Dictionary<Directions, DirectionInfo>() 
		{
			{ Directions.E, new DirectionInfo(new int_vector2(1, 0), -90, "right") },
			{ Directions.N, new DirectionInfo(new int_vector2(0, 1), 0, "up") },
			{ Directions.NE, new DirectionInfo(new int_vector2(1, 1), -45, "up right") },
			{ Directions.NW, new DirectionInfo(new int_vector2(-1, 1), 45, "up left") },
			{ Directions.S, new DirectionInfo(new int_vector2(0, -1), 180, "down") },
			{ Directions.SE, new DirectionInfo(new int_vector2(1, -1), -135, "down right") },
			{ Directions.SW, new DirectionInfo(new int_vector2(-1, -1), 135, "down left") },
			{ Directions.W, new DirectionInfo(new int_vector2(-1, 0), 90, "left") },
		};

	private IEnumerator Start ()
	{
		visualManager = GetComponent<visual_manager>();

		boardWidth = boardCellLightPrefab.renderer.bounds.size.x * 8;
		chessboard = new List<List<ChessCellInfo>> ();
		for (int i = 0; i < 8; i++) {
			chessboard.Add (new List<ChessCellInfo> ());
			for (int j = 0; j < 8; j++) {
				// Light when i and j are both even or both odd, so (0,0) is light and (0,1) dark.
				bool isLightCell = ((i % 2 == 0 && j % 2 == 0) || (!(i % 2 == 0 || j % 2 == 0)));
				// Outer index i is the column (x) and inner index j the row (y), so
				// chessboard[i][j] is addressed the same way as CellPoint.
				GameObject cell = Instantiate (isLightCell ? boardCellLightPrefab : boardCellDarkPrefab, getWorldPointForCell (new CellPoint (i, j)), Quaternion.identity) as GameObject;
				cell.transform.parent = sceneObject.transform;
				chessboard [i].Add (new ChessCellInfo (cell, isLightCell));
			}
		}
		sceneObject.SetActive (true);
		for (int i = 0; i < sceneObject.transform.childCount; i++) {
			sceneObject.transform.GetChild (i).gameObject.SetActive (true);
		}
		initSushiScenes ();
		yield return StartCoroutine (mainLoop ());
	}

	/// <summary>
	/// Only one cell is highlighted at a time: the previous one is cleared before the new one is
	/// lit and remembered.
	/// </summary>
	private void highlightCell(CellPoint cellPoint)
	{
		GameObject cell = chessboard [cellPoint.i] [cellPoint.j].cell;

		if (highlightedCell != null) {
			highlightedCell.RemoveHighlight();
		}

		IGameObjectHighlight highlight = cell.GetInterface<IGameObjectHighlight>();
		highlight.Highlight ();
		highlightedCell = highlight;
	}

	/// <summary>
	/// Cell centres are laid out from the camera: with 1-unit cells (board 8 wide) and the camera
	/// at x = 0, i = 0 gives -4 + 0.5 = -3.5 and i = 7 gives 3.5. The y offset also uses
	/// boardWidth, measured along x.
	/// </summary>
	private Vector3 getWorldPointForCell(CellPoint cellPoint)
	{
		return new Vector3(0, 0, 0)
		{
			x = Camera.main.transform.position.x - boardWidth * 0.5f + (cellPoint.i + 0.5f) * boardCellLightPrefab.renderer.bounds.size.x,
			y = Camera.main.transform.position.y - boardWidth * 0.5f + (cellPoint.j + 0.5f) * boardCellLightPrefab.renderer.bounds.size.y,		
		};
	}

	/// <summary>
	/// Inverse of getWorldPointForCell; rounding snaps any point near a cell centre to that cell,
	/// e.g. x = -3.4 gives (-3.4 + 4) / 1 - 0.5 = 0.1, rounded to 0.
	/// </summary>
	private CellPoint getCellPointOfWorld(Vector3 worldPoint)
	{
		return new CellPoint(0, 0)
		       	{
		       		i = Mathf.RoundToInt((worldPoint.x - Camera.main.transform.position.x + boardWidth * 0.5f) / boardCellLightPrefab.renderer.bounds.size.x - 0.5f),
					j = Mathf.RoundToInt((worldPoint.y - Camera.main.transform.position.y + boardWidth * 0.5f) / boardCellLightPrefab.renderer.bounds.size.y - 0.5f),
				};
	}

	private CellPoint getPointForDirection(Directions direction, CellPoint point)
	{
		CellPoint newPoint = new CellPoint (point.i, point.j);

		DirectionInfo dirInfo = getDirectionInfo (direction);
		newPoint.i += dirInfo.Offset.X;
		newPoint.j += dirInfo.Offset.Y;
		return newPoint;
	}

	private GameObject getCellForDirection(Directions direction)
	{
		CellPoint cellPoint = getPointForDirection (direction, getCellPointOfWorld (chedderObject.transform.position));
		return chessboard [cellPoint.i] [cellPoint.j].cell;
	}

	private DirectionInfo getDirectionInfo(Directions direction)
	{
		DirectionInfo dirInfo;
		if (directionInfoMap.TryGetValue (direction, out dirInfo)) 
		{
			return dirInfo;
		}
		
		throw new UnityException ("there is no " + direction + " in map");
	}

	/// <summary>
	/// Each scene lists Cheddar's start cell, the Sushi cell, an intro sound and a path that ends
	/// on the Sushi cell, e.g. scene 1: (2,2) up three to (2,5), right three to (5,5). Each scene
	/// starts where the previous Sushi was.
	/// </summary>
	private void initSushiScenes()
	{
		sushiScenes = new List<SushiSceneInfo> ();
		var sushiScene1 = new SushiSceneInfo (new CellPoint(2,2), new CellPoint(5,5), "direct_me", new List<Directions>() {Directions.N, Directions.N, Directions.N, Directions.E, Directions.E, Directions.E});
		var sushiScene2 = new SushiSceneInfo (new CellPoint(5,5), new CellPoint(3,2), "another_direct", new List<Directions>() {Directions.SW, Directions.SW, Directions.S});
		var sushiScene3 = new SushiSceneInfo (new CellPoint(3,2), new CellPoint(2,4), "tell_where", new List<Directions>() {Directions.W, Directions.N, Directions.N});
		var sushiScene4 = new SushiSceneInfo (new CellPoint(2,4), new CellPoint(6,3), "still_hungry", new List<Directions>() {Directions.E, Directions.E, Directions.S, Directions.E, Directions.E});
		sushiScenes = new List<SushiSceneInfo> () {sushiScene1, sushiScene2, sushiScene3, sushiScene4};
	}

	private void rotateChedder(Directions direction)
	{
		float angle = getDirectionInfo (direction).Angle;
		chedderObject.transform.rotation = Quaternion.Euler(0, 0, angle);
	}

	private void playDirectionText(Directions direction)
	{
		string soundID = getDirectionInfo (direction).Text;
		GetComponent<visual_manager> ().play (soundID, 0, float.MaxValue);
	}

	private IEnumerator mainLoop()
	{
		// Waits on the scene's appear_object through WaitEnableCondition before hiding the
		// previous scene.
		yield return StartCoroutine (Coroutines.WaitEnableCondition (sceneObject.GetComponent<appear_object>(), false));
		prevSceneObject.SetActive (false);
		foreach (SushiSceneInfo sushiScene in sushiScenes) {
			yield return StartCoroutine (processSushiScene(sushiScene));
			currentSceneNumber++;
			// After the second scene a mid reward plays; from here isFirstLevel is false, so the
			// remaining scenes use spoken directions.
			if (currentSceneNumber == 2) {
				yield return StartCoroutine (Coroutines.Reward (reward_enum.Game_12_1));
			}
		}
		yield return StartCoroutine (Coroutines.Reward (reward_enum.Game_12_2));

		sceneObject.GetComponent<disappear_object> ().enabled = true;
		yield return new WaitForSeconds (zoomDuration);
		GetComponent<theme4_cut1_eating> ().enabled = true;
		enabled = false;
	}

	private IEnumerator processSushiScene(SushiSceneInfo sushiScene)
	{
		sushiObject.transform.Translate (getWorldPointForCell (sushiScene.SushiPosition) - sushiObject.transform.position, Space.World);
		chedderObject.transform.Translate (getWorldPointForCell (sushiScene.ChedderStartPosition) - chedderObject.transform.position, Space.World);

		yield return StartCoroutine (Coroutines.PlaySound (sushiScene.IntroSound, visualManager));
		if (isFirstLevel()) {
			hint_system.SetHints (new AbstractHint[] {
				firstLevelHint
			});
		}
		currentSceneStep = 0;	
		// Each step shows the hint for the next cell, turns Cheddar, waits for a correct touch,
		// then moves one cell; the target is always recomputed from Cheddar's current position.
		while (currentSceneStep < sushiScene.Path.Count) {
			Directions currentStepDirection = sushiScene.Path [currentSceneStep];
			if (isFirstLevel()) {
				highlightCell (getPointForDirection (currentStepDirection, getCellPointOfWorld (chedderObject.transform.position)));
			} else {
				// Second level: the hint targets are replaced with the next cell only, and the
				// direction is spoken instead of highlighted.
				secondLevelHint.ClearCollectionOfTargetGameObjects();
				secondLevelHint.AddNewTargetGameObject(getCellForDirection(currentStepDirection));
				hint_system.SetHints (new AbstractHint[] {
					secondLevelHint
				});
				playDirectionText(currentStepDirection);
			}

			rotateChedder (currentStepDirection);

			yield return StartCoroutine (waitCorrectTouch (currentStepDirection));
			yield return StartCoroutine (moveCheddar (currentStepDirection));
			highlightedCell.RemoveHighlight();
			currentSceneStep++;
		}

		hint_system.ClearHints();
	}

	/// <summary>
	/// Loops until a touch lands on the right cell; touches on nothing or on a collider not tagged
	/// japan_plate are ignored silently, while a plate on any other cell plays the fail sound and
	/// waits again.
	/// </summary>
	private IEnumerator waitCorrectTouch(Directions currentStepDirection)
	{
		bool completed = false;
		while (!completed) 
		{
			yield return StartCoroutine (waitTouch ());
			Collider2D touchedCollider = InputUtils.OverlapMousePosition();
			if (touchedCollider == null || touchedCollider.tag != "japan_plate") {
				continue;
			}
			
			CellPoint touchedCell = getCellPointOfWorld (touchedCollider.gameObject.transform.position);
			CellPoint whereToGo = getPointForDirection (currentStepDirection, getCellPointOfWorld (chedderObject.transform.position));
			if (touchedCell.i == whereToGo.i && touchedCell.j == whereToGo.j) {
				completed = true;
			} else {
				yield return StartCoroutine (playFailSound (currentStepDirection));
			}
		}
	}

	private IEnumerator waitTouch()
	{
		// Finishes in the frame the left button goes down, so the caller reads the overlap at that
		// same pointer position.
		while (!Input.GetMouseButtonDown(0)) {
			yield return null;
		}
	}

	private IEnumerator moveCheddar(Directions currentStepDirection)
	{
		Vector3 targetPoint = getWorldPointForCell (getPointForDirection (currentStepDirection, getCellPointOfWorld (chedderObject.transform.position)));
		yield return StartCoroutine(Coroutines.Move (chedderObject, targetPoint, chedderMoveDuration));
	}

	private bool isFirstLevel()
	{
		// Scenes with index 0 and 1 count as first level, since currentSceneNumber is raised only
		// after each scene ends.
		return currentSceneNumber < 2;
	}

	private IEnumerator playFailSound(Directions currentStepDirection)
	{
		yield return StartCoroutine (Coroutines.PlaySound ("try_again", visualManager));
		if (!isFirstLevel ()) {
			playDirectionText(currentStepDirection);
		}
	}
}
