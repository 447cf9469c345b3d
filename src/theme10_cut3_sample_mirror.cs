/*
 * Runs a mirror-symmetry lesson on a grid split by a vertical line between columns 0 and 1. Start
 * builds a checkerboard road and the arrow groups and queues named states, and Update dispatches
 * on the current state name each frame. The tutorial states show demo squares and play narrated
 * clips timed by each clip's length. The four game states place black stones on the left and
 * accept clicks only on the mirrored right-hand cell, tracked by StonesConfiguration and tested by
 * checkMirror. After the reward, the empty queue triggers the scene change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class theme10_cut3_sample_mirror : MonoBehaviour
{
	/// <summary>
	/// Black stone prefab; its renderer width is also the cell size for all grid math, both when
	/// placing squares and when turning clicks into cells.
	/// </summary>
	public GameObject leftBlackSquare;
	public GameObject rightBlueSquare;
	public GameObject darkBlockSquare;
	public GameObject lightBlockSquare;
	public GameObject backgroundPlane;
	public GameObject roadParent;
	public GameObject redLineLight;
	/// <summary>
	/// Seconds each wait state keeps a solved board on screen before clearing it.
	/// </summary>
	public float cutWaitDuration;
	state_processor states;
	StonesConfiguration gameOne;
	StonesConfiguration gameTwo;
	StonesConfiguration gameThree;
	StonesConfiguration gameFour;
	GameObject blackArrow;
	GameObject arrowBlueLeft;
	GameObject arrowBlueRight;
	GameObject cutLeftBlack;
	GameObject cutRightBlue;
	public AbstractHint firstHint;
	public AbstractHint secondHint;
	/// <summary>
	/// Squares shown by the hint steps, destroyed when each hint clip ends.
	/// </summary>
	List<GameObject> hintSquares = new List<GameObject> ();
	/// <summary>
	/// Suffix for hint state names, incremented after the last hint step so the next run uses new
	/// names.
	/// </summary>
	int first_hint_counter;

	/// <summary>
	/// Maps column i and row j to a cell centre: columns 0 and below lie left of x = 0, columns 1
	/// and up to the right, each side pushed 0.04 outward to leave a gap at the mirror line. With
	/// width 1, column 0 gives x = -0.54, column 1 gives x = 0.54, and row 2 gives y = 1.5.
	/// </summary>
	private Vector3 getPointForCell (int i, int j)
	{
		Vector3 result = new Vector3 ();
		// Mathf.Sign(0) is 1, so column 0 is passed as -1 to place it on the left side.
		result.x = leftBlackSquare.renderer.bounds.size.x * ((float)i - 0.5f) + Mathf.Sign (i == 0 ? -1 : i) * 0.04f;
		result.y = leftBlackSquare.renderer.bounds.size.y * ((float)j - 0.5f);
		result.z = 0;
		return result;
	}

	/// <summary>
	/// Inverse of getPointForCell: removes the 0.04 offset on whichever side of x = 0 the point
	/// lies, then rounds. With width 1, x = 0.54 gives 0.50 + 0.5 = 1 and x = -0.54 gives 0. The
	/// row also divides by the width, so cells are assumed square.
	/// </summary>
	private static CellPoint getCellForPoint (Vector3 pos, float squareSize)
	{
		CellPoint point = new CellPoint ();
		point.j = Mathf.RoundToInt (pos.y / squareSize + 0.5f);
		if (pos.x > 0) {
			point.i = Mathf.RoundToInt ((pos.x - 0.04f) / squareSize + 0.5f);
		} else {
			point.i = Mathf.RoundToInt ((pos.x + 0.04f) / squareSize + 0.5f);
		}
		return point;
	}

	/// <summary>
	/// Fills columns -4 to 5 upward from row -12 until a tile centre reaches half the background
	/// height plus one block. The loop tests the previous tile, so the first tile past that limit
	/// is still placed.
	/// </summary>
	private void makeRoad ()
	{
		float maximumX = backgroundPlane.renderer.bounds.size.y * 0.5f + darkBlockSquare.renderer.bounds.size.y;
		for (int i = -4; i <= 5; i++) {
			Vector3 pos = Vector3.zero;
			int j = -12;
			while (pos.y < maximumX) {
				pos = getPointForCell (i, j);
				// C# % keeps the sign (-3 % 2 is -1), but comparing with 0 still classes negative
				// indices correctly. Cells whose column and row share parity get the light prefab.
				bool parity1 = i % 2 == 0;
				bool parity2 = j % 2 == 0;
				GameObject prefab = (parity1 && parity2 || !parity1 && !parity2) ? lightBlockSquare : darkBlockSquare;
				GameObject go = Instantiate (prefab, pos, prefab.transform.rotation) as GameObject;
				go.transform.parent = roadParent.transform;
				j++;
			}
		}
	}

	/// <summary>
	/// Parenting each square under a group lets the whole group be shown, hidden or destroyed at
	/// once.
	/// </summary>
	private void makeObject (bool dark, Vector3 pos, GameObject parent)
	{
		GameObject go = Instantiate (dark ? leftBlackSquare : rightBlueSquare, pos, Quaternion.identity) as GameObject;
		go.transform.parent = parent.transform;
	}

	/// <summary>
	/// Builds three groups over the same cells. black_arrow stays visible, while the blue copies
	/// are split into left and right groups that start inactive and are switched on by the
	/// left_arrow and right_arrow states.
	/// </summary>
	private void makeArrow ()
	{
		blackArrow = new GameObject ("black_arrow");
		arrowBlueRight = new GameObject ("arrow_blue_right");
		arrowBlueRight.SetActive (false);
		arrowBlueLeft = new GameObject ("arrow_blue_left");
		arrowBlueLeft.SetActive (false);
		// Shaft: rows -4 to 5 in columns 0 and 1, one on each side of the mirror line. Note the
		// call passes (column j, row i).
		for (int i = -4; i < 6; i++) {
			for (int j = 0; j < 2; j++) {
				Vector3 pos = getPointForCell (j, i);
				makeObject (true, pos, blackArrow);
				if (j < 1) {
					makeObject (false, pos, arrowBlueLeft);
				} else {
					makeObject (false, pos, arrowBlueRight);
				}
			}
		}
		List<bool> ways = new List<bool> ();
		ways.Add (true);
		ways.Add (false);
		// Heads built as mirror images, with way true for the left side. Over i = 0..2 the left
		// head covers (-1,2), (-1,3), (-1,4), (-2,2), (-3,2) and (-2,3), and the right head (2,2),
		// (2,3), (2,4), (3,2), (4,2) and (3,3).
		for (int i = 0; i < 3; i++) {
			foreach (bool way in ways) {
				Vector3 pos = getPointForCell (way ? -1 : 2, i + 2);
				makeObject (true, pos, blackArrow);
				if (way) {
					makeObject (false, pos, arrowBlueLeft);
				} else {
					makeObject (false, pos, arrowBlueRight);
				}
				if (i > 0) {
					pos = getPointForCell (way ? -1 - i : i + 2, 2);
					makeObject (true, pos, blackArrow);
					if (way) {
						makeObject (false, pos, arrowBlueLeft);
					} else {
						makeObject (false, pos, arrowBlueRight);
					}
				}
				if (i > 1) {
					pos = getPointForCell (way ? -2 : 3, 3);
					makeObject (true, pos, blackArrow);
					if (way) {
						makeObject (false, pos, arrowBlueLeft);
					} else {
						makeObject (false, pos, arrowBlueRight);
					}
				}
			}
		}
	}

	void Start ()
	{
		scene_event_dispatcher.SetupNextSceneLoad ("gf_theme11", -1, false);
		// Camera size is derived from the background plane's width.
		Camera.main.orthographicSize = camera_utils.getCameraOrthographicSizeByWidth (backgroundPlane.renderer.bounds.size.x);
		makeRoad ();
		makeArrow ();
		states = new state_processor ();
		// States are queued in running order, ending with reward; no hint state is queued here.
		states.addState ("black_arrow");
		states.addState ("left_arrow");
		states.addState ("right_arrow");
		states.addState ("red_line");
		states.addState ("left_cell");
		states.addState ("right_cell");
		states.addState ("game_one");
		states.addState ("wait_one");
		states.addState ("game_two");
		states.addState ("wait_two");
		states.addState ("game_three");
		states.addState ("wait_three");
		states.addState ("game_four");
		states.addState ("wait_four");
		states.addState ("reward");
		// Each configuration turns stone positions into cells using the same width as
		// getPointForCell.
		gameOne = new StonesConfiguration (leftBlackSquare.renderer.bounds.size.x);
		gameTwo = new StonesConfiguration (leftBlackSquare.renderer.bounds.size.x);
		gameThree = new StonesConfiguration (leftBlackSquare.renderer.bounds.size.x);
		gameFour = new StonesConfiguration (leftBlackSquare.renderer.bounds.size.x);
	}

	private void prepareFirstGame ()
	{
		// A single stone at (-3,0); its mirror cell is (4,0).
		gameOne.add (Instantiate (leftBlackSquare, getPointForCell (-3, 0), Quaternion.identity) as GameObject);
	}

	private void prepareSecondGame ()
	{
		// Five stones in a cross centred on (-2,3); the answers are (3,2), (3,3), (3,4), (4,3) and
		// (2,3).
		gameTwo.add (Instantiate (leftBlackSquare, getPointForCell (-2, 2), Quaternion.identity) as GameObject);
		gameTwo.add (Instantiate (leftBlackSquare, getPointForCell (-2, 3), Quaternion.identity) as GameObject);
		gameTwo.add (Instantiate (leftBlackSquare, getPointForCell (-2, 4), Quaternion.identity) as GameObject);
		gameTwo.add (Instantiate (leftBlackSquare, getPointForCell (-3, 3), Quaternion.identity) as GameObject);
		gameTwo.add (Instantiate (leftBlackSquare, getPointForCell (-1, 3), Quaternion.identity) as GameObject);
	}

	private void prepareThirdGame ()
	{
		gameThree.add (Instantiate (leftBlackSquare, getPointForCell (-1, 3), Quaternion.identity) as GameObject);
		gameThree.add (Instantiate (leftBlackSquare, getPointForCell (-2, 0), Quaternion.identity) as GameObject);
		gameThree.add (Instantiate (leftBlackSquare, getPointForCell (-1, -1), Quaternion.identity) as GameObject);
		gameThree.add (Instantiate (leftBlackSquare, getPointForCell (0, -1), Quaternion.identity) as GameObject);
	}

	private void prepareFourthGame ()
	{
		gameFour.add (Instantiate (leftBlackSquare, getPointForCell (0, 2), Quaternion.identity) as GameObject);
		gameFour.add (Instantiate (leftBlackSquare, getPointForCell (-1, 3), Quaternion.identity) as GameObject);
		gameFour.add (Instantiate (leftBlackSquare, getPointForCell (-2, 3), Quaternion.identity) as GameObject);
		gameFour.add (Instantiate (leftBlackSquare, getPointForCell (-3, 2), Quaternion.identity) as GameObject);
		gameFour.add (Instantiate (leftBlackSquare, getPointForCell (-3, 1), Quaternion.identity) as GameObject);
		gameFour.add (Instantiate (leftBlackSquare, getPointForCell (-2, 0), Quaternion.identity) as GameObject);
		gameFour.add (Instantiate (leftBlackSquare, getPointForCell (-1, -1), Quaternion.identity) as GameObject);
		gameFour.add (Instantiate (leftBlackSquare, getPointForCell (0, -2), Quaternion.identity) as GameObject);
	}

	private void makeFirstHint ()
	{
		if (!states.stateName ().Contains ("first_hint")) {
			states.insertState ("first_hint1" + first_hint_counter);
			states.nextState (true);
		}
	}

	/// <summary>
	/// Advances the state timer, then tests every state block in turn. Because each block re-reads
	/// stateName, a block that moves on can let a later block start the new state in the same
	/// frame.
	/// </summary>
	void Update ()
	{
		states.updateTime (Time.deltaTime);

		if (states.noStates ()) {
			// Disabling first means the scene change is requested only once.
			enabled = false;
			scene_event_dispatcher.RequestSceneChange ();
			return;
		}

		if (states.stateName () == "first_hint1" + first_hint_counter) {
			if (states.firstPass ()) {
				GetComponent<visual_manager> ().play ("hint_mirror1");
				states.insertState ("first_hint2" + first_hint_counter);
			}
			states.checkStateTime (GetComponent<visual_manager> ().length ("hint_mirror1"));
		}

		if (states.stateName () == "first_hint2" + first_hint_counter) {
			if (states.firstPass ()) {
				GetComponent<visual_manager> ().play ("hint_mirror2");
				// Three black squares in row 0, columns -2 to 0, stay for the length of the clip.
				hintSquares.Add (Instantiate (leftBlackSquare, getPointForCell (-2, 0), Quaternion.identity) as GameObject);
				hintSquares.Add (Instantiate (leftBlackSquare, getPointForCell (-1, 0), Quaternion.identity) as GameObject);
				hintSquares.Add (Instantiate (leftBlackSquare, getPointForCell (0, 0), Quaternion.identity) as GameObject);
				states.insertState ("first_hint3" + first_hint_counter);
			}
			if (states.stateTime () > GetComponent<visual_manager> ().length ("hint_mirror2")) {
				foreach (GameObject hand in hintSquares) {
					Destroy (hand);
				}
				hintSquares.Clear ();
				states.nextState (true);
			}
		}

		if (states.stateName () == "first_hint3" + first_hint_counter) {
			if (states.firstPass ()) {
				GetComponent<visual_manager> ().play ("hint_mirror3");
				// Blue squares in row 0, columns 1 to 4.
				hintSquares.Add (Instantiate (rightBlueSquare, getPointForCell (1, 0), Quaternion.identity) as GameObject);
				hintSquares.Add (Instantiate (rightBlueSquare, getPointForCell (2, 0), Quaternion.identity) as GameObject);
				hintSquares.Add (Instantiate (rightBlueSquare, getPointForCell (3, 0), Quaternion.identity) as GameObject);
				hintSquares.Add (Instantiate (rightBlueSquare, getPointForCell (4, 0), Quaternion.identity) as GameObject);
				states.insertState ("first_hint3" + first_hint_counter);
			}
			if (states.stateTime () > GetComponent<visual_manager> ().length ("hint_mirror3")) {
				foreach (GameObject hand in hintSquares) {
					Destroy (hand);
				}
				hintSquares.Clear ();
				// After the last hint step the lesson returns to game_one.
				first_hint_counter++;
				states.moveTo ("game_one");
			}
		}
		
		// Tutorial states share one pattern: on first pass, show something and start a clip, then
		// pass the clip's length to checkStateTime as the state's time limit.
		if (states.stateName () == "black_arrow") {
			if (states.firstPass ()) {
				GetComponent<visual_manager> ().play ("arrow_pointing");
			}
			states.checkStateTime (GetComponent<visual_manager> ().length ("arrow_pointing"));
		}
		
		if (states.stateName () == "left_arrow") {
			if (states.firstPass ()) {
				arrowBlueLeft.SetActive (true);
				GetComponent<visual_manager> ().play ("arrow_left");
			}
			states.checkStateTime (GetComponent<visual_manager> ().length ("arrow_left"));
		}
		
		if (states.stateName () == "right_arrow") {
			if (states.firstPass ()) {
				arrowBlueLeft.SetActive (false);
				arrowBlueRight.SetActive (true);
				GetComponent<visual_manager> ().play ("arrow_right");
			}
			states.checkStateTime (GetComponent<visual_manager> ().length ("arrow_right"));
		}
		
		if (states.stateName () == "red_line") {
			if (states.firstPass ()) {
				arrowBlueRight.SetActive (false);
				redLineLight.SetActive (true);
				GetComponent<visual_manager> ().play ("like_mirror");
			}
			states.checkStateTime (GetComponent<visual_manager> ().length ("like_mirror"));
		}
		
		if (states.stateName () == "left_cell") {
			if (states.firstPass ()) {
				// The arrow groups are destroyed before the single demo stone appears at (-1,2).
				Destroy (blackArrow);
				Destroy (arrowBlueLeft);
				Destroy (arrowBlueRight);
				cutLeftBlack = Instantiate (leftBlackSquare, getPointForCell (-1, 2), Quaternion.identity) as GameObject;
				GetComponent<visual_manager> ().play ("stone_left");
			}
			states.checkStateTime (GetComponent<visual_manager> ().length ("stone_left"));
		}
		
		if (states.stateName () == "right_cell") {
			if (states.firstPass ()) {
				// (2,2) is the mirror of (-1,2), since 1 - (-1) = 2. Both demo stones are
				// destroyed when this clip ends.
				cutRightBlue = Instantiate (rightBlueSquare, getPointForCell (2, 2), Quaternion.identity) as GameObject;
				GetComponent<visual_manager> ().play ("stone_right");
			}
			if (states.stateTime () > GetComponent<visual_manager> ().length ("stone_right")) {
				Destroy (cutRightBlue);
				Destroy (cutLeftBlack);
				states.nextState (true);
			}
		}
		
		// One correct click solves this game, so unlike processGame there is no occupied-cell
		// check, and it jumps with moveTo.
		if (states.stateName () == "game_one") {
			if (states.firstPass ()) {
				prepareFirstGame ();
				hint_system.SetHints (firstHint);
				GetComponent<visual_manager> ().play ("touch_stone");
			}
			if (Input.GetMouseButtonDown (0)) {
				Vector3 screenPoint = Camera.main.ScreenToWorldPoint (Input.mousePosition);
				Collider2D clickCollider = Physics2D.OverlapPoint (new Vector2 (screenPoint.x, screenPoint.y));
				// Only objects with a p1t10_square component count. The cell comes from the
				// clicked object's position, not the raw click point.
				if (clickCollider != null && clickCollider.GetComponent<p1t10_square> () != null) {
					CellPoint point = getCellForPoint (clickCollider.gameObject.transform.position, leftBlackSquare.renderer.bounds.size.x);
					// The correct cell is (4,0), since 1 - (-3) = 4; a copy of the black square
					// marks it.
					if (checkMirror (gameOne, point)) {
						gameOne.addTouched (Instantiate (leftBlackSquare, clickCollider.gameObject.transform.position, Quaternion.identity) as GameObject);
						hint_system.ClearHints ();
						states.moveTo ("wait_one");
					} else {
						GetComponent<visual_manager> ().play ("incorrect_mirror");
					}
				}
			}
		}
		
		if (states.stateName () == "wait_one") {
			if (states.firstPass ()) {
			}
			// Keeps the solved board for cutWaitDuration seconds, then destroys its stones and
			// marks.
			if (states.stateTime () > cutWaitDuration) {
				gameOne.clearAll ();
				states.nextState (true);
			}
		}
		
		if (states.stateName () == "game_two") {
			if (states.firstPass ()) {
				prepareSecondGame ();
				hint_system.SetHints (secondHint);
				GetComponent<visual_manager> ().play ("mirror_cross");
			}
			processGame (gameTwo);
		}
		
		if (states.stateName () == "wait_two") {
			waitFinal (gameTwo);
		}
		
		if (states.stateName () == "game_three") {
			if (states.firstPass ()) {
				prepareThirdGame ();
				GetComponent<visual_manager> ().play ("mirror_smile");
			}
			processGame (gameThree);
		}
		
		if (states.stateName () == "wait_three") {
			waitFinal (gameThree);
		}
		
		if (states.stateName () == "game_four") {
			if (states.firstPass ()) {
				prepareFourthGame ();
				GetComponent<visual_manager> ().play ("mirror_heart");
			}
			processGame (gameFour);
		}
		
		if (states.stateName () == "wait_four") {
			// The last game ends with a praise clip and clearing the hints, instead of using
			// waitFinal.
			if (states.firstPass ()) {
				GetComponent<visual_manager> ().play ("well_done");
				hint_system.ClearHints ();
			}
			states.checkStateTime (GetComponent<visual_manager> ().length ("well_done"));
		}

		if (states.stateName() == "reward")
		{
			// The reward is granted once. nextState then gets false while the reward is in
			// progress and true once it ends.
			if (states.firstPass())
			{
				rewards_system.GetInstance().Reward(reward_enum.Game_21);
			}

			states.nextState(!rewards_system.GetInstance().IsPlayerRewardingNow());
		}
	}

	/// <summary>
	/// A click counts only if its cell mirrors some stone and is not already marked. The game is
	/// complete when the number of marks equals the number of stones. In game two, clicking (3,3)
	/// marks it; clicking it again fails checkAbsenceOnRight but passes checkMirror, so nothing
	/// happens. A non-mirror cell plays the incorrect clip.
	/// </summary>
	private void processGame (StonesConfiguration conf)
	{
		if (Input.GetMouseButtonDown (0)) {
			Vector3 screenPoint = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			Collider2D clickCollider = Physics2D.OverlapPoint (new Vector2 (screenPoint.x, screenPoint.y));
			if (clickCollider != null && clickCollider.GetComponent<p1t10_square> () != null) {
				CellPoint point = getCellForPoint (clickCollider.gameObject.transform.position, leftBlackSquare.renderer.bounds.size.x);
				if (conf.checkAbsenceOnRight (point) && checkMirror (conf, point)) {
					conf.addTouched (Instantiate (leftBlackSquare, clickCollider.gameObject.transform.position, Quaternion.identity) as GameObject);
					if (conf.completed ()) {
						states.nextState (true);
					}
				} else if (!checkMirror (conf, point)) {
					GetComponent<visual_manager> ().play ("incorrect_mirror");
				}
			}
		}
	}

	/// <summary>
	/// Shared wait for games two and three: after cutWaitDuration seconds, destroys conf's stones
	/// and marks and moves on.
	/// </summary>
	private void waitFinal (StonesConfiguration conf)
	{
		if (states.firstPass ()) {
		}
		if (states.stateTime () > cutWaitDuration) {
			conf.clearAll ();
			states.nextState (true);
		}
	}

	/// <summary>
	/// True when any stone is in the same row and reflected across the line between columns 0 and
	/// 1, i.e. point.i = 1 - cell.i. Stone (-2,0) matches only (3,0). An empty configuration gives
	/// false.
	/// </summary>
	private static bool checkMirror (StonesConfiguration conf, CellPoint point)
	{
		bool result = false;
		foreach (CellPoint cell in conf.getPositions()) {
			result = result || (cell.j == point.j && -cell.i == point.i - 1);
		}
		return result;
	}

	/// <summary>
	/// One puzzle: the left stones and their cells in parallel lists, plus the marks the player
	/// placed on the right. A stone's cell is computed once, when it is added, using the side
	/// length given to the constructor.
	/// </summary>
	private class StonesConfiguration
	{
		List<GameObject> leftStones;
		List<CellPoint> stonesPositions;
		List<GameObject> rightPoints;
		float squareSideSize;

		public StonesConfiguration (float squareSide)
		{
			leftStones = new List<GameObject> ();
			stonesPositions = new List<CellPoint> ();
			rightPoints = new List<GameObject> ();
			squareSideSize = squareSide;
		}

		public void add (GameObject stone)
		{
			leftStones.Add (stone);
			stonesPositions.Add (getCellForPoint (stone.transform.position, squareSideSize));
		}

		public void addTouched (GameObject touchedRight)
		{
			rightPoints.Add (touchedRight);
		}

		public List<GameObject> getList ()
		{
			return leftStones;
		}

		public List<CellPoint> getPositions ()
		{
			return stonesPositions;
		}

		public void clearAll ()
		{
			// Destroys the stones and the marks.
			foreach (GameObject stone in leftStones) {
				Destroy (stone);
			}
			foreach (GameObject point in rightPoints) {
				Destroy (point);
			}
		}

		/// <summary>
		/// True when no mark lies on pos, including when there are no marks; stops at the first
		/// match.
		/// </summary>
		public bool checkAbsenceOnRight (CellPoint pos)
		{
			bool result = true;
			foreach (GameObject rightTouched in rightPoints) {
				CellPoint cell = getCellForPoint (rightTouched.transform.position, squareSideSize);
				result = result && (pos.notEquals (cell));
				if (!result) {
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Counts are enough because checkAbsenceOnRight keeps every mark on its own cell.
		/// </summary>
		public bool completed ()
		{
			return rightPoints.Count == leftStones.Count;
		}
	}

	/// <summary>
	/// Grid coordinate: i is the column, 1 and up being right of the mirror line, and j is the row.
	/// </summary>
	private class CellPoint
	{
		public int i;
		public int j;
		public CellPoint ()
		{ }
		public bool notEquals (CellPoint other)
		{
			return other.i != this.i || other.j != this.j;
		}
	}
}
