/*
 * Runs a grid-counting activity in which the player moves a character across an 8×8 board by
 * tapping the cell a spoken instruction describes, collecting one letter per screen across seven
 * screens. Start builds the screen list, the board tiles and the bugs. Update then drives a state
 * machine: it zooms the camera in, checks taps against the current waypoint, slides the character,
 * animates the revealed letter and finally hands over to the next scene component. The shared
 * indices currentLetterNumber (screen) and currentLetterStep (waypoint) decide which target cell,
 * instruction clip and letter prefab are in use at any moment.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class theme5_activity13_collecting : MonoBehaviour {

	public GameObject sceneContainer, prevSceneContainer;
	public GameObject chedderObject, boardObject, finalLettersObject, square_highPrefab, square_1, square_2, square_3, square_4;
	public AbstractHint squareHint;

	public float initialCameraSize, runDuration, chedderRunDuration, finalScreenDuration;
    private float cameraStartSize;
	private float currentStateTime;

	public GameObject[] lettersWithSymbols, bugPrefabs, smallLetterSymbolPrefabs;

	/// <summary>
	/// States are checked in sequence inside a single Update call. A transition that does not
	/// return can therefore be acted on in the same frame.
	/// </summary>
	enum Direction {LEFT, RIGHT, UP, DOWN};
	enum States {WaitingTouch, PlayFailSound, MovingChedder, ShowingSmallLetter, ZoomingLetterBig, ZoomingLetterRight, Reward0, Reward1, Reward2, ShowAll, DUMMY};
	/// <summary>
	/// One leg of a path: move moveTimes cells in one direction from wherever the character
	/// currently stands.
	/// </summary>
	class WayPoint {
		public Direction direction;
		public int moveTimes;
		public WayPoint(Direction where, int times) {
			moveTimes = times;
			direction = where;
		}
	}
	/// <summary>
	/// Data for one letter screen. resourcesToPlay must hold one clip per entry in path, because
	/// both are read with the same currentLetterStep index.
	/// </summary>
	class FindLetterScreen {
		public GameObject letterPrefab;
		public List<WayPoint> path;
		public int startChedderI, startChedderJ;
		public List<string> textsToShow;
		public List<string> resourcesToPlay;
		public List<GameObject> bugs;
		public FindLetterScreen() {
			path = new List<WayPoint>();
			textsToShow = new List<string>();
			bugs = new List<GameObject>();
			resourcesToPlay = new List<string>();
		}
	}

	private List<FindLetterScreen> findLetterScreens;
	private visual_manager visualManager;
	private BoardCells boardcells;
	/// <summary>
	/// currentLetterNumber indexes findLetterScreens and smallLetterSymbolPrefabs.
	/// currentLetterStep indexes the current screen's path and resourcesToPlay.
	/// </summary>
	private int currentLetterNumber, currentLetterStep;
	/// <summary>
	/// savedState starts at the enum default (WaitingTouch). The mid-game reward relies on this: it
	/// fires only while savedState is not DUMMY.
	/// </summary>
	private States state, savedState;
	private Vector3 cheddarLastPosition, lastLetterScale, lastLetterPosition;
	private GameObject lastLetter, currentSmallLetter;
	private List<GameObject> rightLetters;

	private bool speechStarted;

	/// <summary>
	/// Counts wrong taps across the whole activity and is reset only when it reaches five.
	/// </summary>
	private int incorrectTouchCount = 0;

	void Start () {
		visualManager = GetComponent<visual_manager> ();
		UnityEngine.Random.seed = UnityEngine.Random.Range(0, Guid.NewGuid().GetHashCode());
		cameraStartSize = Camera.main.orthographicSize;
		sceneContainer.SetActive(true);
		// Shifts the container so its x and y match the camera's. The z difference is zero, so
		// depth is kept.
		sceneContainer.transform.Translate(Camera.main.transform.position - new Vector3(sceneContainer.transform.position.x, sceneContainer.transform.position.y, Camera.main.transform.position.z),Space.World);
		state = States.WaitingTouch;
		boardcells = new BoardCells(boardObject);
		findLetterScreens = new List<FindLetterScreen>();
		
		currentStateTime = 0;
		currentLetterNumber = currentLetterStep = 0;

		// Screens must exist before the character is placed, because its start cell comes from
		// findLetterScreens[0].
		initFindLetterScenes();
		chedderObject.transform.Translate(new Vector3(boardcells.getX(findLetterScreens[currentLetterNumber].startChedderI), boardcells.getY(findLetterScreens[currentLetterNumber].startChedderJ), chedderObject.transform.position.z) - chedderObject.transform.position, Space.World);
		
		// Runs after initFindLetterScenes, so any tagged bugs spawned there start hidden until
		// changeLetter enables the current screen's set.
		foreach(GameObject item in GameObject.FindGameObjectsWithTag("egypt_bug"))
			item.SetActive(false);

		createBoard();
	}

	/// <summary>
	/// Maps between world coordinates and cells of an 8×8 grid laid over the board renderer's
	/// bounds, with i as column and j as row, counting up from the bottom-left.
	/// </summary>
	private class BoardCells {
		private GameObject chessboardObject;
		/// <summary>
		/// Rotation of each tile in degrees, indexed i * 8 + j, so 64 entries cover the board.
		/// </summary>
		private float[] cellsRotation = new float[64];

		public BoardCells(GameObject board) {
			chessboardObject = board;
		}
		public void setCellRotation(int number, float rotation) {
			cellsRotation[number] = rotation;
		}
		public float getCellRotation(int number) {
			return cellsRotation[number];
		}

		/// <summary>
		/// Returns the centre of column i. For a board at x = 0 with width 8, getX(0) = -4 + 0.5 =
		/// -3.5.
		/// </summary>
		public float getX(int i) {
			return chessboardObject.transform.position.x - chessboardObject.renderer.bounds.size.x * 0.5f + (i + 0.5f) * chessboardObject.renderer.bounds.size.x / 8;
		}

		public float getY(int j) {
			return chessboardObject.transform.position.y - chessboardObject.renderer.bounds.size.y * 0.5f + (j + 0.5f) * chessboardObject.renderer.bounds.size.y / 8;
		}

		/// <summary>
		/// Inverse of getX, with rounding. For x = -3.5 on that board, (−3.5 + 4) * 8 / 8 − 0.5 =
		/// 0. Any point within half a cell of a centre maps to that cell.
		/// </summary>
		public int getI(float x) {
			return Mathf.RoundToInt((x - chessboardObject.transform.position.x + chessboardObject.renderer.bounds.size.x * 0.5f) * 8 / chessboardObject.renderer.bounds.size.x - 0.5f);
		}

		public int getJ(float y) {
			return Mathf.RoundToInt((y - chessboardObject.transform.position.y + chessboardObject.renderer.bounds.size.y * 0.5f) * 8 / chessboardObject.renderer.bounds.size.y - 0.5f);
		}
	}

	private class CellPoint {
		public int i, j;
		public CellPoint(int newI, int newJ) {
			i = newI; j = newJ;
		}
	}

	void createBoard() {
		for (int i = 0; i < 8; i++)
			for (int j = 0; j < 8; j++) {
				GameObject square = square_4;
				// The else-if chain picks concentric rings: the outer border uses square_4, then
				// square_3, then square_2, and the central 2×2 uses square_1. For example, cell
				// (3,3) fails every earlier test and reaches i == 3.
				if ((i == 0) || (i == 7)) square = square_4;
				else if ((j == 0) || (j == 7)) square = square_4;
				else if ((i == 1) || (i == 6)) square = square_3;
				else if ((j == 1) || (j == 6)) square = square_3;
				else if ((i == 2) || (i == 5)) square = square_2;
				else if ((j == 2) || (j == 5)) square = square_2;
				else if ((i == 3) || (i == 4)) square = square_1;
				else if ((j == 3) || (j == 4)) square = square_1;

				GameObject newSquare = Instantiate(square, new Vector3(boardcells.getX(i), boardcells.getY(j), boardObject.transform.position.z), Quaternion.identity) as GameObject;
				newSquare.transform.parent = sceneContainer.transform;
				// Each tile gets a random quarter turn. The angle is stored so the highlight
				// overlay can be rotated to match.
				float angle = 90 * UnityEngine.Random.Range(0,4);
				newSquare.transform.Rotate(Vector3.forward, angle);
				boardcells.setCellRotation (i * 8 + j, angle);
			}
	}

	/// <summary>
	/// Places a randomly chosen bug prefab on cell (x, y) with random z rotation.
	/// </summary>
	GameObject createBug(int x, int y) {
		return Instantiate(bugPrefabs[UnityEngine.Random.Range(0, bugPrefabs.Length)], new Vector3(boardcells.getX(x), boardcells.getY(y)), Quaternion.Euler(0, 0, UnityEngine.Random.Range(-180, 180))) as GameObject;
	}
	/// <summary>
	/// Builds the seven screens in play order. Every start cell and every waypoint target stays
	/// within 0..7. For example, the sixth screen goes (2,3) → (4,3) → (4,5) → (3,5).
	/// </summary>
	void initFindLetterScenes() {
		FindLetterScreen first = new FindLetterScreen();
		first.path.Add(new WayPoint(Direction.LEFT, 2));
		first.startChedderI = 2;
		first.startChedderJ = 5;
		first.textsToShow.Add("Press two squares left");
		first.resourcesToPlay.Add("crawl_1");
		first.letterPrefab = lettersWithSymbols[0];
		findLetterScreens.Add(first);

		FindLetterScreen second = new FindLetterScreen();
		second.path.Add(new WayPoint(Direction.UP, 3));
		second.startChedderI = 4;
		second.startChedderJ = 2;
		second.textsToShow.Add("Three squares up");
		second.resourcesToPlay.Add("crawl_2");
		second.letterPrefab = lettersWithSymbols[1];
		findLetterScreens.Add(second);

		FindLetterScreen third = new FindLetterScreen();
		third.path.Add(new WayPoint(Direction.RIGHT, 4));
		third.startChedderI = 1;
		third.startChedderJ = 7;
		third.textsToShow.Add("Four squares right");
		third.resourcesToPlay.Add("crawl_3");
		third.letterPrefab = lettersWithSymbols[2];
		findLetterScreens.Add(third);

		FindLetterScreen fourth = new FindLetterScreen();
		fourth.path.Add(new WayPoint(Direction.UP, 1));
		fourth.path.Add(new WayPoint(Direction.LEFT, 1));
		fourth.startChedderI = 5;
		fourth.startChedderJ = 3;
		fourth.textsToShow.Add("press on up");
		fourth.textsToShow.Add("...and one left");
		fourth.resourcesToPlay.Add("crawl_41");
		fourth.resourcesToPlay.Add("crawl_42");
		fourth.letterPrefab = lettersWithSymbols[3];
		fourth.bugs.Add(createBug(4, 3));
		fourth.bugs.Add(createBug(2, 4));
		findLetterScreens.Add(fourth);

		FindLetterScreen fifth = new FindLetterScreen();
		fifth.path.Add(new WayPoint(Direction.DOWN, 1));
		fifth.path.Add(new WayPoint(Direction.RIGHT, 3));
		fifth.startChedderI = 2;
		fifth.startChedderJ = 6;
		fifth.textsToShow.Add("one down");
		fifth.textsToShow.Add("and three right");
		fifth.resourcesToPlay.Add("crawl_51");
		fifth.resourcesToPlay.Add("crawl_52");
		fifth.letterPrefab = lettersWithSymbols[4];
		fifth.bugs.Add(createBug(1, 5));
		fifth.bugs.Add(createBug(3, 6));
		fifth.bugs.Add(createBug(5, 4));
		findLetterScreens.Add(fifth);

		FindLetterScreen sixth = new FindLetterScreen();
		sixth.path.Add(new WayPoint(Direction.RIGHT, 2));
		sixth.path.Add(new WayPoint(Direction.UP, 2));
		sixth.path.Add(new WayPoint(Direction.LEFT, 1));
		sixth.startChedderI = 2;
		sixth.startChedderJ = 3;
		sixth.textsToShow.Add("two right");
		sixth.textsToShow.Add("two up");
		sixth.textsToShow.Add("one left");
		sixth.resourcesToPlay.Add("crawl_61");
		sixth.resourcesToPlay.Add("crawl_62");
		sixth.resourcesToPlay.Add("crawl_63");
		sixth.letterPrefab = lettersWithSymbols[5];
		sixth.bugs.Add(createBug(1,5));
		sixth.bugs.Add(createBug(2,4));
		sixth.bugs.Add(createBug(3,4));
		findLetterScreens.Add(sixth);

		FindLetterScreen seventh = new FindLetterScreen();
		seventh.path.Add(new WayPoint(Direction.LEFT, 1));
		seventh.path.Add(new WayPoint(Direction.UP, 2));
		seventh.path.Add(new WayPoint(Direction.RIGHT, 2));
		seventh.path.Add(new WayPoint(Direction.DOWN, 1));
		seventh.startChedderI = 4;
		seventh.startChedderJ = 1;
		seventh.textsToShow.Add("one left");
		seventh.textsToShow.Add("two up");
		seventh.textsToShow.Add("two right");
		seventh.textsToShow.Add("one down");
		seventh.resourcesToPlay.Add("crawl_71");
		seventh.resourcesToPlay.Add("crawl_72");
		seventh.resourcesToPlay.Add("crawl_73");
		seventh.resourcesToPlay.Add("crawl_74");
		seventh.letterPrefab = lettersWithSymbols[6];
		seventh.bugs.Add(createBug(4,0));
		seventh.bugs.Add(createBug(4,2));
		seventh.bugs.Add(createBug(5,1));
		findLetterScreens.Add(seventh);
	}

	/// <summary>
	/// Returns the cell the current waypoint leads to from the cell containing chedderPosition. UP
	/// adds to j because getY grows with j. On the first screen, start (2,5) with LEFT 2 gives
	/// (0,5).
	/// </summary>
	CellPoint getPointForCurrentDirection(Vector3 chedderPosition) {
		WayPoint point = findLetterScreens[currentLetterNumber].path[currentLetterStep];
		int i = boardcells.getI(chedderPosition.x), j = boardcells.getJ(chedderPosition.y);
		if (point.direction == Direction.LEFT)
			i -= point.moveTimes;
		else if (point.direction == Direction.RIGHT)
			i += point.moveTimes;
		else if (point.direction == Direction.UP)
			j += point.moveTimes;
		else if (point.direction == Direction.DOWN)
			j -= point.moveTimes;
		return new CellPoint(i, j);
	}

	/// <summary>
	/// Advances to the next screen. It resets the step first so the clip index and the start cell
	/// both refer to the new screen's first waypoint.
	/// </summary>
	void changeLetter() {
		currentLetterStep = 0;
		currentLetterNumber ++;
		chedderObject.transform.Translate(new Vector3(boardcells.getX(findLetterScreens[currentLetterNumber].startChedderI), boardcells.getY(findLetterScreens[currentLetterNumber].startChedderJ), chedderObject.transform.position.z) - chedderObject.transform.position, Space.World);

		// Hides every tagged bug, then shows only the bugs owned by the new screen.
		foreach(GameObject item in GameObject.FindGameObjectsWithTag("egypt_bug"))
			item.SetActive(false);
		foreach(GameObject item in findLetterScreens[currentLetterNumber].bugs) item.SetActive(true);

		visualManager.play (findLetterScreens [currentLetterNumber].resourcesToPlay [currentLetterStep]);
	}

	/// <summary>
	/// Turns the character about z to face the move: UP leaves it unrotated, LEFT is +90, RIGHT is
	/// −90 and DOWN is 180.
	/// </summary>
	void rotateChedder(Direction direction)
	{
		float angle = 0.0f;
		if (direction == Direction.DOWN)
			angle = 180.0f;
		else if (direction == Direction.UP)
			angle = 0.0f;
		else if (direction == Direction.LEFT)
			angle = 90.0f;
		else if (direction == Direction.RIGHT)
			angle = -90.0f;
		
		chedderObject.transform.rotation = Quaternion.Euler(0, 0, angle);
	}

	/// <summary>
	/// Scale factor that would make the letter's rendered height a tenth of the board height. A
	/// board 10 high and a letter 2 high give 0.5.
	/// </summary>
	Vector3 getSmallLetterScale(GameObject letter) {
		float scaleFactor = boardObject.renderer.bounds.size.y / 10 / letter.renderer.bounds.size.y;
		return new Vector3(scaleFactor, scaleFactor, 1.0f);
	}

	Vector3 getBigLetterScale(GameObject letterPrefab) {
		float scaleFactor = 1.0f;
		return new Vector3(scaleFactor, scaleFactor, 1.0f);
	}

	/// <summary>
	/// Highlight overlay state. hint_called starts the two-second countdown that
	/// checkTimeToDisableHint runs each frame.
	/// </summary>
	GameObject hintObject;
	float highlight_timer = 0.0f;
	bool hint_called = false;

	/// <summary>
	/// Places a highlight tile over the current target cell, replacing any previous one, and
	/// restarts the countdown.
	/// </summary>
	private void highlightSquareToPush() {
		hint_called = true;
		highlight_timer = 0.0f;
		Vector3 chedderPosition = chedderObject.transform.position;

		// During a slide the character sits between cells, so the target is computed from the cell
		// where the move began.
		if(state == States.MovingChedder)
			chedderPosition = cheddarLastPosition;
		
		CellPoint chedderCellPoint = getPointForCurrentDirection (chedderPosition);
		if (hintObject != null)
		{
			Destroy(hintObject);
		}

		float x = boardcells.getX(chedderCellPoint.i);
		float y = boardcells.getY(chedderCellPoint.j);
		Vector3 posotion = new Vector3(x, y, chedderObject.transform.position.z);
		hintObject = Instantiate(square_highPrefab, posotion, Quaternion.identity) as GameObject;
		// Uses the same stored angle as the tile underneath so the overlay lines up with it.
		float angle = boardcells.getCellRotation (chedderCellPoint.i * 8 + chedderCellPoint.j);
		hintObject.transform.Rotate(Vector3.forward, angle);
	}
	
	bool hints_started = false;


	/// <summary>
	/// Removes the highlight once more than two seconds have passed since it was shown.
	/// </summary>
	void checkTimeToDisableHint()
	{
		if (hint_called == false)
		{
			return;
		}
		highlight_timer += Time.deltaTime;
		if (highlight_timer > 2.0f)
		{
			highlight_timer = 0.0f;
			Destroy(hintObject);
			hint_called = false;
		}
	}

	// Update is called once per frame
	void Update () {
		// Plays the first instruction once, on the first frame.
		if (speechStarted == false)		{
			visualManager.play (findLetterScreens [currentLetterNumber].resourcesToPlay [currentLetterStep]);
			speechStarted = true;
		}
		currentStateTime += Time.deltaTime;

		// While the scene container's appear_object is running, the camera size is interpolated
		// from its starting value toward initialCameraSize over that component's duration. Input
		// is ignored during this phase.
		if (sceneContainer.GetComponent<appear_object>().enabled) {
			Camera.main.orthographicSize = cameraStartSize - ((cameraStartSize - initialCameraSize) * currentStateTime / sceneContainer.GetComponent<appear_object>().duration);
		}
		else {
			// Runs once after the appear phase ends: hints are registered and the previous scene
			// is hidden.
			if (hints_started == false)
			{
				AbstractHint[] hints = {squareHint};
				hint_system.SetHints(hints);
				hints_started = true;
				prevSceneContainer.SetActive(false);
			}
			checkTimeToDisableHint();
			// Taps count only on button release and only while waiting. Taps during animations or
			// the fail clip are dropped.
			if (Input.GetMouseButtonUp(0) && state == States.WaitingTouch)	{
				Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				Collider2D chessboardCollider = Physics2D.OverlapPoint(new Vector2(mousePosition.x, mousePosition.y));
				if (chessboardCollider == null)
					return;
				// A tapped bug plays a rebuke clip and does not count toward the wrong-tap total.
				if (chessboardCollider.tag == "egypt_bug" ) {
					visualManager.play ("incorrect_beetle");
					return;
				}
				// Only the board's own collider counts. Tiles or letters over it are ignored.
				if (chessboardCollider.gameObject != boardObject)
					return;

				CellPoint moveToPoint = getPointForCurrentDirection(chedderObject.transform.position);
				// The tap succeeds when its cell equals the waypoint target. The move start is
				// saved so the slide and the hint both measure from it.
				if (moveToPoint.i == boardcells.getI (mousePosition.x) && moveToPoint.j == boardcells.getJ (mousePosition.y)) {
					state = States.MovingChedder;
					currentStateTime = 0;
					cheddarLastPosition = chedderObject.transform.position;
					rotateChedder(findLetterScreens[currentLetterNumber].path[currentLetterStep].direction);
				}
				else {
					// On the fifth wrong tap a correction clip plays. PlayFailSound then waits for
					// it to finish.
					incorrectTouchCount++;
					if (incorrectTouchCount >= 5) {
						incorrectTouchCount = 0;

						visualManager.play ("incorrect_counting_direction");
						state = States.PlayFailSound;
					}
				}
			}

			// Once playback ends, repeats the current instruction and accepts taps again.
			if (state == States.PlayFailSound && visualManager.isPlaying(null) == false) {
				visualManager.play (findLetterScreens [currentLetterNumber].resourcesToPlay [currentLetterStep]);
				state = States.WaitingTouch;
			}

			if (state == States.MovingChedder) {
				// After chedderRunDuration the last interpolated position may fall short of the
				// cell centre. The next waypoint still resolves to the right cell through getI's
				// rounding.
				if (currentStateTime > chedderRunDuration) {
					// More legs remain: move to the next waypoint and play its clip.
					if (currentLetterStep != findLetterScreens[currentLetterNumber].path.Count - 1) {
						currentLetterStep++;
						visualManager.play (findLetterScreens [currentLetterNumber].resourcesToPlay [currentLetterStep]);
						state = States.WaitingTouch;
						return;
					}
					hint_system.ClearHints();
					state = States.ShowingSmallLetter;
					currentStateTime = 0;
					// On the last leg the character hides and the letter is spawned hidden at its
					// spot, with the small symbol shown in its place for runDuration.
					chedderObject.SetActive(false);
					lastLetter = Instantiate(findLetterScreens[currentLetterNumber].letterPrefab, new Vector3(chedderObject.transform.position.x, chedderObject.transform.position.y, findLetterScreens[currentLetterNumber].letterPrefab.transform.position.z), Quaternion.identity) as GameObject;
					lastLetter.transform.localScale = getSmallLetterScale(lastLetter);
					if (rightLetters == null)
						rightLetters = new List<GameObject>();
					lastLetter.SetActive(false);
					currentSmallLetter = Instantiate(smallLetterSymbolPrefabs[currentLetterNumber],lastLetter.transform.position, Quaternion.identity) as GameObject;
					return;
				}
				// The target is recomputed each frame from the saved start, so it stays fixed
				// while the character moves.
				CellPoint moveToPoint = getPointForCurrentDirection(cheddarLastPosition);
				Vector3 move = Vector3.Lerp(cheddarLastPosition, new Vector3(boardcells.getX(moveToPoint.i), boardcells.getY(moveToPoint.j), cheddarLastPosition.z), currentStateTime/chedderRunDuration);
				chedderObject.transform.Translate(new Vector3(move.x - chedderObject.transform.position.x, move.y - chedderObject.transform.position.y, 0), Space.World);
			}

			// After runDuration the small symbol is swapped for the full letter, and its start
			// scale and position are recorded for the zoom.
			if (state == States.ShowingSmallLetter) {
				if (currentStateTime > runDuration) {
					state = States.ZoomingLetterBig;
					currentStateTime = 0;	
					lastLetterScale = lastLetter.transform.localScale;
					lastLetterPosition = lastLetter.transform.position;
					lastLetter.SetActive(true);
					Destroy(currentSmallLetter);
					return;
				}
			}

			if (state == States.ZoomingLetterBig) {
				if (currentStateTime > runDuration) {
					state = States.ZoomingLetterRight;
					currentStateTime = 0;
					lastLetterScale = lastLetter.transform.localScale;
					lastLetterPosition = lastLetter.transform.position;
					return;
				} else {
					// Grows the letter to scale 1 while moving it to the board centre.
					lastLetter.transform.localScale = Vector3.Lerp(lastLetterScale, getBigLetterScale(findLetterScreens[currentLetterNumber].letterPrefab), currentStateTime/runDuration);
					lastLetter.transform.position = Vector3.Lerp(lastLetterPosition, new Vector3(boardObject.transform.position.x, boardObject.transform.position.y, lastLetterPosition.z), currentStateTime/runDuration);
				}
			}

			// Resumes the interrupted state once rewarding ends. Setting savedState to DUMMY stops
			// the reward from firing again.
			if (state == States.Reward0 && rewards_system.GetInstance().IsPlayerRewardingNow() == false) {
					state = savedState;
					savedState = States.DUMMY;
					return;
			}

			if (state == States.ZoomingLetterRight) {
				if (currentStateTime > runDuration) {
					// Pauses at the end of the third screen (index 2) for the first reward.
					// currentStateTime keeps running, so on resuming the branch below proceeds at
					// once.
					if (currentLetterNumber == 2 && savedState != States.DUMMY) {
						savedState = state;
						state = States.Reward0;
						rewards_system.GetInstance().Reward(reward_enum.Game_13_1);
						return;
					}

					// Index 6 is the seventh and last screen. The letter, collected symbols and
					// bugs are destroyed, the final letters are shown and "well_done" plays.
					if (currentLetterNumber > 5) {
						state = States.Reward1;
						Destroy(lastLetter);
						foreach(GameObject item in rightLetters)
							Destroy(item);
						rightLetters.Clear();
						foreach(GameObject item in GameObject.FindGameObjectsWithTag("egypt_bug"))
							Destroy(item);
						finalLettersObject.SetActive(true);
						visualManager.play ("well_done");
						hint_system.ClearHints();
						return;
					}
					// Leaves a small symbol where the letter landed, as a record of collected
					// letters, before moving to the next screen.
					rightLetters.Add (Instantiate(smallLetterSymbolPrefabs[currentLetterNumber], lastLetter.transform.position, Quaternion.identity) as GameObject);
					Destroy(lastLetter);
					changeLetter();
					currentStateTime = 0;
					state = States.WaitingTouch;
					AbstractHint[] hints = {squareHint};
					hint_system.SetHints(hints);
					chedderObject.SetActive(true);
				} else {
					lastLetter.transform.localScale = Vector3.Lerp(lastLetterScale, getSmallLetterScale(findLetterScreens[currentLetterNumber].letterPrefab), currentStateTime/runDuration);
					// Column 9 lies beyond the board's eight columns, so collected letters line up
					// to its right. Each one sits a seventh of the board height below the previous
					// one, starting at the top row.
					lastLetter.transform.position = Vector3.Lerp(lastLetterPosition, new Vector3(boardcells.getX(9), boardcells.getY(7) - currentLetterNumber * boardObject.renderer.bounds.size.y / 7, lastLetterPosition.z), currentStateTime/runDuration);
				}
			}

			// Final sequence: after "well_done" finishes, the second reward runs. When it ends,
			// "praohha" plays.
			if (state == States.Reward1 && visualManager.isPlaying(null) == false) {
				rewards_system.GetInstance().Reward(reward_enum.Game_13_2);
				state = States.Reward2;
			}

			if (state == States.Reward2 && rewards_system.GetInstance().IsPlayerRewardingNow() == false) {
				visualManager.play ("praohha");
				state = States.ShowAll;
			}

			// When the last clip ends, this component stops, the scene hides and
			// theme5_cut2_walking_further takes over.
			if (state == States.ShowAll && visualManager.isPlaying(null) == false) {
				this.enabled = false;
				sceneContainer.SetActive(false);
				GetComponent<theme5_cut2_walking_further>().enabled = true;
			}
		}
	}
}
