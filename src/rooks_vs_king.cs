/*
 * Plays a drill in which the computer moves a lone white king and the player moves two black
 * rooks. A state_processor runs move_white, then move_piece to animate, then move_black_choice and
 * move_black_target, then move_piece again, and back. Check, checkmate, stalemate and captures
 * divert to wait_text, which after three seconds rebuilds the states and resets the pieces.
 * Hypothetical positions are judged on copies from piece_configuration.copyOf, so the live
 * configuration changes only through move.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class rooks_vs_king : MonoBehaviour {

	private class Move {
		public string from;
		public string to;
	}
	private state_processor states;
	private Move nextMove;
	/// <summary>
	/// Tells whose move move_piece is animating. It flips each time an animation finishes.
	/// </summary>
	private bool whiteSide = true;
	/// <summary>
	/// Set by makeWhiteKingMove when the king takes a black piece, so that move_piece announces a
	/// capture.
	/// </summary>
	private bool capture = false;

	public piece_configuration configurationComponent;
	public chessboard_decorator decoratorComponent;
	public MonoBehaviour nextComponent;
	public GUIText text;

	private void __I_AM_IOS_LINQ_HACK_FUNC() {
		List<int> X = new List<int>();
	}

	private void Start() {
		restart();
	}

	private void restart() {
		states = new state_processor();
		states.addState("move_white");
		states.addState("move_piece");
		states.addState("move_black_choice");
		states.addState("move_black_target");
		states.addState("wait_text");

		// Expects one white piece and two black ones: the first black entry goes to a7 and the
		// last goes to h7.
		piece_object.container whiteKing = configurationComponent.getConfiguration().Find(x => piece_object.isWhite(x.piece));
		piece_object.container farBlackRook = configurationComponent.getConfiguration().Where(x => piece_object.isBlack(x.piece)).FirstOrDefault();
		piece_object.container nearBlackRook = configurationComponent.getConfiguration().Where(x => piece_object.isBlack(x.piece)).LastOrDefault();
		whiteKing.position = configurationComponent.chessboardComponent.fromString("d5");
		farBlackRook.position = configurationComponent.chessboardComponent.fromString("a7");
		nearBlackRook.position = configurationComponent.chessboardComponent.fromString("h7");
		configurationComponent.updateScreenPositions();
		whiteSide = true;
	}
	
	private void glowPossibleMoves() {
		for (int i = 0; i < 8; i++) {
			for (int j = 0; j < 8; j++) {
				// Tests all 64 cells against the piece at nextMove.from, so nextMove must already
				// be set.
				if (configurationComponent.isLegal(nextMove.from, new chessboard_object.ChessboardPos(i, j).ToString(), true)) {
					decoratorComponent.addGlow(new chessboard_object.ChessboardPos(i, j).ToString(), false);
				}
			}
		}
	}

	/// <summary>
	/// Works on a copy and leaves the live list untouched. A move onto an occupied cell drops the
	/// piece there; for example, the king going from d5 onto a rook at d6 removes that rook.
	/// </summary>
	private List<piece_object.container> newConfiguration(List<piece_object.container> origin, Move move = null) {
		List<piece_object.container> _config = piece_configuration.copyOf(origin);
		if (move != null) {
			//simulate move, so to search for dangerous configuration of the match
			piece_object.container mover = _config.Find(x => x.position.ToString() == move.from);
			piece_object.container captured = _config.Find(x => x.position.ToString() == move.to);
			mover.position = configurationComponent.chessboardComponent.fromString(move.to);
			if (captured != null) { _config.Remove(captured); }
		}
		return _config;
	}
	/// <summary>
	/// True when the white king, after the optional move, sits on a cell that some BlackRook can
	/// legally reach.
	/// </summary>
	private bool check_incheck(List<piece_object.container> origin, Move move = null) {
		List<piece_object.container> _config = newConfiguration(origin, move);
		chessboard_object.ChessboardPos _king = _config.Find(x => piece_object.isWhite(x.piece)).position;

		foreach (piece_object.container piece in _config) {
			if (piece.piece != piece_object.Piece.BlackRook) { continue; }
			if (configurationComponent.isLegalFor(_config, piece.position.ToString(), _king.ToString(), true)) { return true; }
		}
		return false;
	}

	/// <summary>
	/// Checkmate requires that the move gives check and that no legal king step from the resulting
	/// position escapes check. Stepping onto a rook counts as an escape, because newConfiguration
	/// removes the rook.
	/// </summary>
	private bool check_checkmate(List<piece_object.container> origin, Move move) {
		if (!check_incheck(origin, move)) { return false; }
		List<piece_object.container> _config = newConfiguration(origin, move);
		chessboard_object.ChessboardPos _king = _config.Find(x => piece_object.isWhite(x.piece)).position;
		for (int i = 0; i < 8; i++) {
			for (int j = 0; j < 8; j++) {	// 1 - check if king can escape
				chessboard_object.ChessboardPos posTarget = new chessboard_object.ChessboardPos(i, j);
				Move kmove = new Move();
				kmove.from = _king.ToString();
				kmove.to = posTarget.ToString();
				if (configurationComponent.isLegalFor(_config, kmove.from, kmove.to, true)) {
					List<piece_object.container> _move = newConfiguration(_config, kmove);
					if (!check_incheck(_move, null)) { return false; }
				}
			}
		}
		return true;
	}

	/// <summary>
	/// The reverse test: no check now, and every legal king step walks into check.
	/// </summary>
	private bool check_stalemate(List<piece_object.container> origin, Move move) {
		if (check_incheck(origin, move)) { return false; }
		List<piece_object.container> _config = newConfiguration(origin, move);
		chessboard_object.ChessboardPos _king = _config.Find(x => piece_object.isWhite(x.piece)).position;
		for (int i = 0; i < 8; i++) {
			for (int j = 0; j < 8; j++) {	// 1 - check if king can escape
				chessboard_object.ChessboardPos posTarget = new chessboard_object.ChessboardPos(i, j);
				Move kmove = new Move();
				kmove.from = _king.ToString();
				kmove.to = posTarget.ToString();
				if (configurationComponent.isLegalFor(_config, _king.ToString(), posTarget.ToString(), true)) {
					// The step is passed as the move argument, so check_incheck applies it to
					// _config itself.
					if (!check_incheck(_config, kmove)) { return false; }
				}
			}
		}
		return true;
	}

	private void makeWhiteKingMove() {
		capture = false;
		nextMove = new Move();
		chessboard_object.ChessboardPos _king = configurationComponent.getConfiguration().Find(x => piece_object.isWhite(x.piece)).position;
		nextMove.from = _king.ToString();
		List<Move> safeMoves = new List<Move>();
		for (int i = 0; i < 8; i++) {
			for (int j = 0; j < 8; j++) {
				chessboard_object.ChessboardPos pos = new chessboard_object.ChessboardPos(i, j);
				// The first safe legal step that lands on a black piece is taken at once as a
				// capture. Otherwise a random safe step is chosen below.
				if (configurationComponent.isLegal(nextMove.from, pos.ToString(), true)) {
					Move move = new Move();
					move.from = nextMove.from; move.to = pos.ToString();
					if (!check_incheck(configurationComponent.getConfiguration(), move)) {
						safeMoves.Add(move);
					} else { continue; }
					if (piece_object.isBlack(configurationComponent.getPiece(move.to))) {
						//capture handling
						capture = true;
						nextMove.to = move.to;
						return;
					}
				}
			}
		}
		// The int overload of Random.Range excludes its upper bound, so indices 0 to Count-1 can
		// come up. With no safe step the list is empty and indexing it throws.
		nextMove.to = safeMoves[Random.Range(0, safeMoves.Count)].to;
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
		// Dispatch relies on state names: move_white ends with white, both player states contain
		// black, and move_piece ends with piece.
		if (states.stateName().EndsWith("white")) {
			makeWhiteKingMove();
			states.nextState(true);
		}
		else if (states.stateName().Contains("black")) {
			piece_object.Piece pieceFound = piece_object.Piece.None;
			string pos = string.Empty;
			// Black states act only on the frame the button goes down. pos and pieceFound come
			// from the last object under the pointer whose name starts with generic_ and contains
			// cell.
			if (Input.GetMouseButtonDown(0)) {
				Vector3 _pos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z));
				foreach (Collider2D collider in Physics2D.OverlapPointAll(new Vector2(_pos.x, _pos.y))) {
					if (collider.gameObject != null && collider.gameObject.name.StartsWith("generic_") && collider.gameObject.name.Contains("cell")) {
						pos = configurationComponent.chessboardComponent.getCell(collider.gameObject.transform.position).ToString();
						pieceFound = configurationComponent.getPiece(pos);
					}
				}
			} else { return; }

			if (states.stateName().EndsWith("choice")) {
				if (!piece_object.isBlack(pieceFound)) { return; }
				decoratorComponent.removeAllGlows();
				decoratorComponent.addGlow(pos, true);
				nextMove = new Move();
				nextMove.from = pos;
				glowPossibleMoves();
				states.nextState(true);
			}
			else if (states.stateName().EndsWith("target")) {
				// A legal target starts the move. Clicking another black piece switches the
				// selection instead, and any other click is ignored.
				if (configurationComponent.isLegal(nextMove.from, pos, true)) {
					decoratorComponent.removeAllGlows();
					decoratorComponent.addGlow(pos, true);
					nextMove.to = pos;
					states.moveTo("move_piece");
				} else if (piece_object.isBlack(pieceFound)) {
					decoratorComponent.removeAllGlows();
					decoratorComponent.addGlow(pos, true);
					nextMove.from = pos;
					glowPossibleMoves();
				}
			}
		}
		else if (states.stateName().EndsWith("piece")) {
			// On the first frame the pending move is judged before it is played. Any outcome shows
			// its text and jumps to wait_text without moving.
			if (states.firstPass()) {
				if (check_checkmate(configurationComponent.getConfiguration(), nextMove)) {
					text.text = "checkmate";
					states.moveTo("wait_text");
					return;
				} else if (check_incheck(configurationComponent.getConfiguration(), nextMove)) {
					text.text = "check";
					states.moveTo("wait_text");
					return;
				} else if (!whiteSide && check_stalemate(configurationComponent.getConfiguration(), nextMove)) {
					text.text = "stalemate";
					states.moveTo("wait_text");
					return;
				} else if (capture) {
					text.text = "captures!";
					states.moveTo("wait_text");
					return;
				}
			}
			if (!configurationComponent.move(nextMove.from, nextMove.to, Time.deltaTime)) {
				decoratorComponent.removeAllGlows();
				// After white's animation, nextState leads on to the black choice. After black's,
				// prevState returns toward the white move.
				if (whiteSide) { states.nextState(true); } else { states.prevState(); }
				whiteSide = !whiteSide;
			}
		}
		else if (states.stateName() == "wait_text") {
			// restart rebuilds the states from move_white and puts the three pieces back on d5, a7
			// and h7.
			if (states.stateTime() > 3.0f) {
				restart();
				text.text = string.Empty;
			}
		}
	}
}
