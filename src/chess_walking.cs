/*
 * Runs a capture puzzle in which the player's pieces must take every target piece while avoiding
 * obstacles, within an optional move limit. restart lays out pieces, targets and obstacles and
 * builds a three-state sequence, wait_choice, wait_target, move_piece, held in a state_processor.
 * Update reads clicks according to the current state name and animates the chosen move. After the
 * move it removes a captured target, restarts after an obstacle capture or move-limit loss, or
 * steps back to choosing. When the state processor reports no states, the component disables
 * itself and enables nextComponent.
 */
using System;
using System.Linq;
using UnityEngine;

public class chess_walking : MonoBehaviour {

	public piece_configuration configurationComponent;
	public chessboard_decorator decoratorComponent;

	/// <summary>
	/// Compared before incrementing, so with maxMovesNumber 3 the fourth completed move triggers
	/// restart; the default int.MaxValue leaves the limit effectively off.
	/// </summary>
	public int maxMovesNumber = int.MaxValue;
	public piece_object.Piece mainPiece;

	public string[] initialPiecePlace;
	public string[] targetPlaces;
	public string[] obstaclePlaces;

	public Sprite mainPieceSprite;
	public Sprite obstacleSprite;
	/// <summary>
	/// Indexed in step with targetPlaces, so it needs at least as many sprites as targetPlaces has
	/// entries.
	/// </summary>
	public Sprite[] targetSprite;

	public bool rotateTargets;
	public bool inverseTargets;

	public MonoBehaviour nextComponent;

	private state_processor states;

	private int currentMoveNumber = 0;
	/// <summary>
	/// Targets still on the board; reaching 0 ends the stage.
	/// </summary>
	private int targetsToDestroy;

	private string fromPosition;	
	private string toPosition;

	/// <summary>
	/// Piece type found on the destination when it was chosen, read after the move to decide the
	/// outcome.
	/// </summary>
	private piece_object.Piece attackedCell;

	public bool debugBlackOnBoard;
	private bool debugBoard = false; // debug 'black' coloring

	// Use this for initialization
	void Start () {
		restart ();
	}
	
	// Update is called once per frame
	void Update () {
		// Runs on the first frame only; when debugBlackOnBoard is off, that first frame returns
		// before any state handling.
		if (!debugBoard) {
			debugBoard = true;
			if(!debugBlackOnBoard)
				return;
			// Matches the chessboard's black-cell objects by name; Instantiate appends "(Clone)"
			// to copies, so StartsWith still matches.
			foreach (var o in FindObjectsOfType<GameObject>().Where(x => x.name.StartsWith("generic_black_cell"))) {
				o.GetComponent<SpriteRenderer>().color = Color.gray;
			}
		}

		states.updateTime(Time.deltaTime);
		if (states.noStates ()) {
			enabled = false;
			
			if(nextComponent != null) {
				nextComponent.enabled = true;
			}
			return;
		}
	
		// Clicks count only in states whose names start with "wait"; the name checks below pick
		// the choice or target step.
		if (states.stateName ().StartsWith ("wait") && Input.GetMouseButtonDown(0)) {			

			Vector3 v=Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Collider2D[] array=Physics2D.OverlapPointAll(new Vector2(v.x, v.y));

			foreach(Collider2D c in array) {
				// Only cell objects pass: glows, arrows, labels and the counter panel are also
				// named generic_ but lack "cell".
				if(c.gameObject != null && c.gameObject.name.StartsWith("generic_") && c.gameObject.name.Contains("cell")) {
					string target = configurationComponent.chessboardComponent.getCell(c.gameObject.transform.position).ToString();
					var attacked = configurationComponent.getPiece(target); // target cell
					
					if(states.stateName().Contains("choice")) {
						// A choice must land on a piece, so empty cells, targets and obstacles are
						// ignored and the state stays wait_choice.
						if(attacked == piece_object.Piece.Target
						   || attacked == piece_object.Piece.Obstacle
						   || attacked == piece_object.Piece.None
						   )
							return;
						
						decoratorComponent.removeAllGlows();
						decoratorComponent.addGlow(target, true);
						fromPosition = target;
						states.nextState(true);
					}
					else if(states.stateName().Contains("target")) {
						// Empty, target and obstacle cells are destinations if the move is legal;
						// an obstacle is accepted here and its outcome is handled after the move.
						if(attacked == piece_object.Piece.None || attacked == piece_object.Piece.Target || attacked == piece_object.Piece.Obstacle) {
							if(configurationComponent.isLegal(fromPosition, target, true)) {
								decoratorComponent.removeAllGlows();
								decoratorComponent.addGlow(target, true);
								
								attackedCell = configurationComponent.getPiece(target);
								toPosition = target;
								states.nextState(true);
								return;
							}
						}
						else {
							// Clicking another piece in wait_target reselects it as the mover
							// without leaving the state.
							decoratorComponent.removeAllGlows();
							decoratorComponent.addGlow(target, true);
							
							fromPosition = target;
						}
					}
					
					// Only the first cell collider under the pointer is considered, whether or not
					// its move was legal.
					break;
				}
			}
		}
		
		if (states.stateName () == "move_piece") {
			if (!configurationComponent.move (fromPosition, toPosition, Time.deltaTime)) {
				decoratorComponent.removeAllGlows();

				// restart rebuilds the pieces and states, so the outcome checks below are skipped
				// for this move.
				if(maxMovesNumber == currentMoveNumber++) { // GREAT DEFEAT
					restart();
				}
				else {			
					if(attackedCell == piece_object.Piece.Target) { // we've attacked target - remove him, continue if necessary
						configurationComponent.removePiece(toPosition, piece_object.Piece.Target);
						targetsToDestroy--;
						
						// nextState moves past move_piece, and the return skips the step back
						// below.
						if(targetsToDestroy == 0) { // STAGE OVER - we won
							states.nextState(true);
							return;
						}
					}
					
					if(attackedCell == piece_object.Piece.Obstacle) { // DEFEAT
						restart();
					}
					else {
						// Two steps back from move_piece reach wait_choice in the order restart
						// added the states, so the player picks a piece again from where the
						// pieces now stand.
						states.prevState();
						states.prevState();
					}
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds the whole puzzle: every object in the configuration list is destroyed and the list
	/// cleared, then main pieces, targets and obstacles are added in that order, and a fresh
	/// state_processor replaces the old one, dropping its progress.
	/// </summary>
	void restart() {
		currentMoveNumber = 0;
		targetsToDestroy = targetPlaces.Length;

		foreach (var o in configurationComponent.getConfiguration()) {
			Destroy(o.gameObject);
		}
		configurationComponent.getConfiguration().Clear();
		foreach (var s in initialPiecePlace) {
			configurationComponent.getConfiguration().Add(piece_configuration.createPiece(mainPiece, mainPieceSprite, configurationComponent.chessboardComponent, s));
		}
		int index = 0;
		foreach (var s in targetPlaces) {
			configurationComponent.getConfiguration().Add(piece_configuration.createPiece(piece_object.Piece.Target, targetSprite[index++], configurationComponent.chessboardComponent, s));

			if(inverseTargets) { 
				// The target just added is the last list entry; a random x scale of -1 mirrors it
				// horizontally about half the time.
				var targetCell =  configurationComponent.getConfiguration()[configurationComponent.getConfiguration().Count - 1].gameObject;
				targetCell.transform.localScale = new Vector3(UnityEngine.Random.value > 0.5f ? -1 : 1, 1, 1);
		
			}
			if(rotateTargets) {
				var targetCell = configurationComponent.getConfiguration()[configurationComponent.getConfiguration().Count - 1].gameObject;
				// Rotates by a random angle between 0 and 360 degrees about the z axis.
				targetCell.transform.Rotate(Vector3.forward, 360.0f * UnityEngine.Random.value);
			}
		}
		foreach (var s in obstaclePlaces) {
			configurationComponent.getConfiguration().Add(piece_configuration.createPiece(piece_object.Piece.Obstacle, obstacleSprite, configurationComponent.chessboardComponent, s));
		}

		states = new state_processor ();
		states.addState ("wait_choice");
		states.addState ("wait_target");
		states.addState ("move_piece");
	}
}
