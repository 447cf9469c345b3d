/*
 * Teaches where one white piece kind and its black counterpart start. Start places on the board,
 * without colliders, every kind that comes before targetWhitePiece in whitePieces, and spawns
 * loose copies of the target kind at initialPositions. Update walks a state_processor through
 * three states. show_place glows both colors' starting squares for waitDuration. The take states
 * then have the player drag white copies, then black copies, onto those squares, after which the
 * component hands over to nextComponent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class pieces_show_place : MonoBehaviour {

	/// <summary>
	/// Both arrays follow the order of pieceSprites: index i holds the white sprite of a kind and i
	/// + 6 the black sprite of the same kind.
	/// </summary>
	private piece_object.Piece[] whitePieces = { piece_object.Piece.WhiteRook, piece_object.Piece.WhiteKnight, piece_object.Piece.WhiteBishop, piece_object.Piece.WhiteQueen, piece_object.Piece.WhiteKing, piece_object.Piece.WhitePawn };
	private piece_object.Piece[] blackPieces = { piece_object.Piece.BlackRook, piece_object.Piece.BlackKnight, piece_object.Piece.BlackBishop, piece_object.Piece.BlackQueen, piece_object.Piece.BlackKing, piece_object.Piece.BlackPawn };
	private state_processor states = new state_processor();
	private GameObject dragging = null;
	private List<GameObject> whiteDraggable = new List<GameObject>();
	private List<GameObject> blackDraggable = new List<GameObject>();
	private bool white = true;
	/// <summary>
	/// Collects cells taken during the take states. It is not cleared between the white and black
	/// phases, so both sides share it.
	/// </summary>
	private List<string> filled = new List<string>();
	private int piecesCounter = 0;

	public piece_object.Piece targetWhitePiece;
	public chessboard_decorator chessboardDecorator;
	public chessboard_decorator.Direction whiteArrowDirection;
	public chessboard_decorator.Direction blackArrowDirection;
	public Sprite[] pieceSprites;
	public Vector3[] initialPositions;
	public float waitDuration;
	public MonoBehaviour nextComponent;


	private void __I_AM_IOS_LINQ_HACK_FUNC() {
		List<int> X = new List<int>();
	}

	private void Start () {
		int index = 0;
		// The loop stops at the target kind, so index ends at its position. With WhiteBishop, for
		// example, only rooks and knights of both colors are placed and index is 2. If the target
		// is not found, every kind is placed and index stays 0.
		for(int i=0; i<whitePieces.Length; i++) {
			//create demo configuration (disabled draggability for every piece)
			if (targetWhitePiece == whitePieces[i]) {
				index = i;
				break;
			}
			List<string> positions = piece_object.initialPosition(whitePieces[i]);
			foreach (string pos in positions) {
				piece_object.container p = piece_configuration.createPiece(whitePieces[i], pieceSprites[i], chessboardDecorator.chessboardComponent, pos);
				Destroy(p.gameObject.GetComponent<BoxCollider2D>());
			}
			positions = piece_object.initialPosition(blackPieces[i]);
			foreach (string pos in positions) {
				piece_object.container p = piece_configuration.createPiece(blackPieces[i], pieceSprites[i + 6], chessboardDecorator.chessboardComponent, pos);
				Destroy(p.gameObject.GetComponent<BoxCollider2D>());
			}
		}

		states.addState("show_place");
		states.addState("take_white");
		states.addState("take_black");
		
		int ind = 0;
		foreach (Vector3 pos in initialPositions) {
			// The first half of initialPositions gets black copies and the second half gets white
			// copies. With 4 positions, entries 0 and 1 are black and entries 2 and 3 are white.
			bool bWhite = ind >= initialPositions.Length / 2;
			List<GameObject> list = bWhite ? whiteDraggable : blackDraggable;
			list.Add(piece_configuration.createPiece(bWhite ? targetWhitePiece : piece_object.blackForWhite(targetWhitePiece), 
				bWhite ? pieceSprites[index] : pieceSprites[index + 6], chessboardDecorator.chessboardComponent, "e2").gameObject);
			list[list.Count - 1].transform.position = pos;
			ind++;
		}
	}
	/// <summary>
	/// Glows every starting square of the target kind in the chosen color and passes filled
	/// straight to addGlow.
	/// </summary>
	private void makeGlows(bool white, bool filled) {
		if (white) {
			List<string> positions = piece_object.initialPosition(targetWhitePiece);
			foreach (string pos in positions) {
				chessboardDecorator.addGlow(pos, filled);
			}
		}
		else {
			List<string> positions = piece_object.initialPosition(piece_object.blackForWhite(targetWhitePiece));
			foreach (string pos in positions) {
				chessboardDecorator.addGlow(pos, filled);
			}
		}
	}
	private void Update () {
		states.updateTime(Time.deltaTime);
		if (states.noStates()) {
			enabled = false;
			if (nextComponent != null) {
				nextComponent.enabled = true;
			}
			return;
		}
		if (states.stateName() == "show_place") {
			if (states.firstPass()) {
				makeGlows(true, true);
				makeGlows(false, true);
			}
			if (states.stateTime() > waitDuration) {
				chessboardDecorator.removeAllGlows();
				states.nextState(true);
			}
		}
		// This is a separate if, not an else, so the frame that leaves show_place falls straight
		// into the take branch.
		if (states.stateName().StartsWith("take")) {
			if (states.firstPass()) {
				// The white flag, not the state name, selects the side. The flag turns false once
				// the white squares are full.
				makeGlows(white, false);
				// The arrow points at the side's first starting square, for example a1 for
				// WhiteRook or a8 for its black counterpart.
				chessboardDecorator.addAngleArrow(white ? whiteArrowDirection : blackArrowDirection, 
					white ? piece_object.initialPosition(targetWhitePiece)[0] : 
					piece_object.initialPosition(piece_object.blackForWhite(targetWhitePiece))[0]);
			}
			List<GameObject> list = white ? whiteDraggable : blackDraggable;
			if (Input.GetMouseButtonDown(0)) {
				if (dragging != null)
					return;
				Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z));
				foreach (Collider2D collider in Physics2D.OverlapPointAll(new Vector2(pos.x, pos.y))) {
					if (collider.gameObject != null) {
						// Only copies of the active side can be picked up.
						GameObject result = list.Find((x) => { return x == collider.gameObject; } );
						if (result != null) {
							dragging = result;
							break;
						}
					}
				}
				return;
			}
			if (Input.GetMouseButton(0)) {
				if (dragging != null) {
					Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z));
					pos.z = 0;
					dragging.transform.position = pos;
				}
				return;
			}
			if (Input.GetMouseButtonUp(0)) {
				if (dragging != null) {
					chessboard_object.ChessboardPos _pos = chessboardDecorator.chessboardComponent.getCell(dragging.transform.position);
					bool correctTarget = false;
					int count = 0;
					if (white) {
						List<string> poss = piece_object.initialPosition(targetWhitePiece);
						if (poss.Find(x => x == _pos.ToString()) != null) {
							// A cell qualifies only if it is a starting square of this side's kind
							// and is not yet in filled.
							correctTarget = filled.Find(x => x == _pos.ToString()) == null;
						}
						count = poss.Count;
					}
					else {
						List<string> poss = piece_object.initialPosition(piece_object.blackForWhite(targetWhitePiece));
						if (poss.Find(x => x == _pos.ToString()) != null) {
							correctTarget = filled.Find(x => x == _pos.ToString()) == null;
						}
						count = poss.Count;
					}
					if (correctTarget) {
						filled.Add(_pos.ToString());
						Destroy(dragging.GetComponent<BoxCollider2D>());
						dragging.transform.position = chessboardDecorator.chessboardComponent.getPosition(_pos, false);
						piecesCounter++;
						dragging = null;
						// count is the number of starting squares, for example 8 for pawns, so the
						// side is done when each square holds a copy. The counter then resets for
						// black.
						if (piecesCounter == count) {
							piecesCounter = 0;
							white = false;
							chessboardDecorator.removeAllAngleArrows();
							chessboardDecorator.removeAllGlows();
							states.nextState(true);
						}
					} else {
						dragging = null;
					}
				}
			}
		}
	}
}
