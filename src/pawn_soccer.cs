/*
 * Plays pawn soccer on a chessboard: pawns try to step into gate cells beyond the back ranks, and
 * each pawn that gets there scores one point for its side. Start builds the gate cells once, and
 * restart lays out the pieces for the selected gameType. After that, Update drives play through
 * the state_processor. The state name decides whether the human picks a move (processChoice), the
 * computer picks one (makeMove), the chosen move is animated and scored (move_piece), or the round
 * result is shown (make_start). These steps share nextMove, whiteSide, noMoves and
 * lastPawnPosition: a move is chosen into nextMove and later played from it. When a round ends,
 * the sides swap and restart sets up the next round.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class pawn_soccer : MonoBehaviour
{
	private state_processor states;
	public piece_configuration configurationComponent;
	public chessboard_decorator decoratorComponent;
	public MonoBehaviour nextComponent;
	public GUIText text;
	public GUIText playScore;
	public Sprite blackKingSprite;
	public Sprite whiteKingSprite;
	public Sprite blackPawnSprite;
	public Sprite whitePawnSprite;
	public Sprite gatesSprite;
	
	public enum GameType
	{
		WARMUP_1_PAWN_OPPOSITE,
		WARMUP_2_PAWNS_OPPOSITE,
		WARMUP_1_KING_OPPOSITE,
		WARMUP_4_PAWNS,
		GAME_ALL_PAWNS
	}	
	/// <summary>
	/// Selects the starting layout in restart; only GAME_ALL_PAWNS shows the difficulty buttons in
	/// OnGUI.
	/// </summary>
	public GameType gameType = GameType.GAME_ALL_PAWNS;
	private int whitesScore = 0;
	private int blacksScore = 0;
	/// <summary>
	/// The move being built or played; processChoice and makeMove fill it, and the move_piece state
	/// in Update reads it.
	/// </summary>
	private Move nextMove = new Move();
	/// <summary>
	/// The side whose turn it is; it flips after each finished move and decides which pawn type
	/// scores on a goal.
	/// </summary>
	private bool whiteSide = true;
	/// <summary>
	/// Zero means no difficulty is chosen yet; makeMove only picks a move for values 1 to 3.
	/// </summary>
	private int level = 0;
	/// <summary>
	/// The cell of the last pawn the computer moved; level 2 won't make a quiet move with that
	/// pawn, and level 3 uses it to bring in a neighbouring pawn.
	/// </summary>
	private string lastPawnPosition;
	/// <summary>
	/// Set when the side to move can do nothing; Update then switches to make_start.
	/// </summary>
	private bool noMoves;
	/// <summary>
	/// The piece that stood on the destination when the move started; it is removed once the
	/// animation finishes.
	/// </summary>
	private piece_object.Piece removePiece;
	/// <summary>
	/// True when the human plays white and the computer plays black.
	/// </summary>
	private bool playingWhite = true;
	 
	private class Move
	{
		public string from;
		public string to;
	}
	
	void __I_AM_IOS_LINQ_HACK_FUNC()
	{
		var a = new List<int>();
	}


	void Start()
	{
		// Gates cover columns 1 to 6 only, on rows -1 and 8 just outside the board, so the corner
		// columns 0 and 7 can't score.
		for (int i = 1; i < 7; i++)
		{
			GameObject generic_gate_up = new GameObject("generic_gate_cell");
			GameObject generic_gate_down = new GameObject("generic_gate_cell");
			generic_gate_up.AddComponent<SpriteRenderer>().sprite = gatesSprite;
			generic_gate_down.AddComponent<SpriteRenderer>().sprite = gatesSprite;
			generic_gate_up.GetComponent<SpriteRenderer>().sortingLayerName = configurationComponent.chessboardComponent.sortingLayer;
			generic_gate_up.GetComponent<SpriteRenderer>().sortingOrder = configurationComponent.chessboardComponent.sortingOrder;
			generic_gate_down.GetComponent<SpriteRenderer>().sortingLayerName = configurationComponent.chessboardComponent.sortingLayer;
			generic_gate_down.GetComponent<SpriteRenderer>().sortingOrder = configurationComponent.chessboardComponent.sortingOrder;
			// Half-transparent grey keeps the gates visibly apart from real board cells.
			generic_gate_up.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
			generic_gate_down.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
			generic_gate_up.transform.parent = configurationComponent.chessboardComponent.boardParent;
			generic_gate_up.transform.position = configurationComponent.chessboardComponent.getPosition(new chessboard_object.ChessboardPos(i, -1), true);
			generic_gate_down.transform.parent = configurationComponent.chessboardComponent.boardParent;
			generic_gate_down.transform.position = configurationComponent.chessboardComponent.getPosition(new chessboard_object.ChessboardPos(i, 8), true);
			// The collider and the "generic_...cell" name let processChoice find these cells with
			// OverlapPointAll when they are clicked.
			generic_gate_up.AddComponent<BoxCollider2D>();
			generic_gate_down.AddComponent<BoxCollider2D>();
		}
		restart();
	}

	void restart()
	{
		level = 0;
		// A fresh state_processor makes each round start again from choice_level, with states in
		// the order they are added here.
		states = new state_processor();
		whiteSide = true;
		noMoves = false;
		whitesScore = blacksScore = 0;
		playScore.text = whitesScore.ToString() + ":" + blacksScore.ToString();
		states.addState("choice_level");
		states.addState("move_white");
		states.addState("choice_white");
		states.addState("move_black");
		states.addState("choice_black");
		states.addState("move_piece");
		states.addState("make_start");

		// Pieces left from the previous round are destroyed before the list is cleared, so no
		// sprites remain on the board.
		foreach (var item in configurationComponent.getConfiguration())
		{
			Destroy(item.gameObject);
		}
		configurationComponent.getConfiguration().Clear();
		if (gameType == GameType.GAME_ALL_PAWNS)
		{
			for (int i = 0; i < 8; i++)
			{
				configurationComponent.getConfiguration().Add(piece_configuration.createPiece(piece_object.Piece.BlackPawn, blackPawnSprite, configurationComponent.chessboardComponent, new chessboard_object.ChessboardPos(i, 6).ToString()));
				configurationComponent.getConfiguration().Add(piece_configuration.createPiece(piece_object.Piece.WhitePawn, whitePawnSprite, configurationComponent.chessboardComponent, new chessboard_object.ChessboardPos(i, 1).ToString()));
			}
			configurationComponent.getConfiguration().Add(piece_configuration.createPiece(piece_object.Piece.BlackKing, blackKingSprite, configurationComponent.chessboardComponent, new chessboard_object.ChessboardPos(3, 7).ToString()));
			configurationComponent.getConfiguration().Add(piece_configuration.createPiece(piece_object.Piece.WhiteKing, whiteKingSprite, configurationComponent.chessboardComponent, new chessboard_object.ChessboardPos(4, 0).ToString()));
		}

		if (gameType == GameType.WARMUP_1_PAWN_OPPOSITE)
		{
			// The warmup modes set inverseBoard and playingWhite themselves, overriding the flip
			// that make_start applies before calling restart; WARMUP_4_PAWNS and GAME_ALL_PAWNS
			// keep the flipped values.
			configurationComponent.chessboardComponent.inverseBoard = true;
			configurationComponent.getConfiguration().Add(piece_configuration.createPiece(piece_object.Piece.BlackKing, blackKingSprite, configurationComponent.chessboardComponent, new chessboard_object.ChessboardPos(4, 7).ToString()));
			configurationComponent.getConfiguration().Add(piece_configuration.createPiece(piece_object.Piece.WhitePawn, whitePawnSprite, configurationComponent.chessboardComponent, new chessboard_object.ChessboardPos(2, 1).ToString()));
			playingWhite = false;
		}
		if (gameType == GameType.WARMUP_2_PAWNS_OPPOSITE)
		{
			configurationComponent.chessboardComponent.inverseBoard = true;
			configurationComponent.getConfiguration().Add(piece_configuration.createPiece(piece_object.Piece.BlackKing, blackKingSprite, configurationComponent.chessboardComponent, new chessboard_object.ChessboardPos(4, 7).ToString()));
			configurationComponent.getConfiguration().Add(piece_configuration.createPiece(piece_object.Piece.WhitePawn, whitePawnSprite, configurationComponent.chessboardComponent, new chessboard_object.ChessboardPos(2, 1).ToString()));
			configurationComponent.getConfiguration().Add(piece_configuration.createPiece(piece_object.Piece.WhitePawn, whitePawnSprite, configurationComponent.chessboardComponent, new chessboard_object.ChessboardPos(4, 1).ToString()));
			playingWhite = false;
		}
		if (gameType == GameType.WARMUP_1_KING_OPPOSITE)
		{
			configurationComponent.chessboardComponent.inverseBoard = false;
			configurationComponent.getConfiguration().Add(piece_configuration.createPiece(piece_object.Piece.BlackKing, blackKingSprite, configurationComponent.chessboardComponent, new chessboard_object.ChessboardPos(4, 7).ToString()));
			configurationComponent.getConfiguration().Add(piece_configuration.createPiece(piece_object.Piece.WhitePawn, whitePawnSprite, configurationComponent.chessboardComponent, new chessboard_object.ChessboardPos(2, 1).ToString()));
			configurationComponent.getConfiguration().Add(piece_configuration.createPiece(piece_object.Piece.WhitePawn, whitePawnSprite, configurationComponent.chessboardComponent, new chessboard_object.ChessboardPos(5, 1).ToString()));
			playingWhite = true;
		}
		if (gameType == GameType.WARMUP_4_PAWNS)
		{
			for (int i = 2; i < 6; i++)
			{
				configurationComponent.getConfiguration().Add(piece_configuration.createPiece(piece_object.Piece.BlackPawn, blackPawnSprite, configurationComponent.chessboardComponent, new chessboard_object.ChessboardPos(i, 6).ToString()));
				configurationComponent.getConfiguration().Add(piece_configuration.createPiece(piece_object.Piece.WhitePawn, whitePawnSprite, configurationComponent.chessboardComponent, new chessboard_object.ChessboardPos(i, 1).ToString()));
			}
			configurationComponent.getConfiguration().Add(piece_configuration.createPiece(piece_object.Piece.BlackKing, blackKingSprite, configurationComponent.chessboardComponent, new chessboard_object.ChessboardPos(4, 7).ToString()));
			configurationComponent.getConfiguration().Add(piece_configuration.createPiece(piece_object.Piece.WhiteKing, whiteKingSprite, configurationComponent.chessboardComponent, new chessboard_object.ChessboardPos(4, 0).ToString()));
		}
		// Placed after all layouts so the pieces created in any branch get their screen positions.
		configurationComponent.updateScreenPositions();
	}

	void OnGUI()
	{
		// Once level is set to a nonzero value, neither branch runs again until restart sets it
		// back to 0, so nextState is called once per round from here.
		if (level == 0 && (gameType == GameType.GAME_ALL_PAWNS))
		{
			if (GUI.Button(new Rect(Screen.width / 2 - 75, Screen.height / 2 - 125, 150, 100), "I'm too young to die"))
			{
				level = 1;
				states.nextState(true);
			}
			if (GUI.Button(new Rect(Screen.width / 2 - 75, Screen.height / 2, 150, 100), "Hey, not too rough"))
			{
				level = 2;
				states.nextState(true);
			}
			if (GUI.Button(new Rect(Screen.width / 2 - 75, Screen.height / 2 + 125, 150, 100), "Hurt me plenty"))
			{
				level = 3;
				states.nextState(true);
			}
		}
		else
		if (level == 0)
		{
			// Modes other than GAME_ALL_PAWNS skip the menu and always use the hardest level.
			level = 3;
			states.nextState(true);
		}
	}
	/// <summary>
	/// Scans the 64 board cells only, so gate cells are never highlighted as targets.
	/// </summary>
	private void glowPossibleMoves()
	{
		for (int i = 0; i < 8; i++)
			for (int j = 0; j < 8; j++)
				if (configurationComponent.isLegal(nextMove.from, new chessboard_object.ChessboardPos(i, j).ToString(), true))
				{
					decoratorComponent.addGlow(new chessboard_object.ChessboardPos(i, j).ToString(), false);
				}
	}
	/// <summary>
	/// Collects every board cell that configurationComponent.isLegal accepts for the given piece;
	/// gate rows are outside the scanned 0 to 7 range, so goal moves never appear here.
	/// </summary>
	private List<string> legalMoves(piece_object.container piece)
	{
		var list = new List<string>();
		for (int i = 0; i < 8; i++)
			for (int j = 0; j < 8; j++)
			{
				string to = new chessboard_object.ChessboardPos(i, j).ToString();
				if (configurationComponent.isLegal(piece.position.ToString(), to, true))
				{
					list.Add(to);
				}
			}
		return list;
	}
	private void makeMove(bool white)
	{
		// Cleared on every call so that a stuck turn from earlier doesn't end the round.
		noMoves = false;
		var pawns = configurationComponent.getConfiguration().Where(x => x.piece == (white ? piece_object.Piece.WhitePawn : piece_object.Piece.BlackPawn)).ToList();
		var king = configurationComponent.getConfiguration().Where(x => x.piece == (white ? piece_object.Piece.WhiteKing : piece_object.Piece.BlackKing)).FirstOrDefault();

		// A pawn of this side on the far rank (y 7 for white, 0 for black) in columns 1 to 6 can
		// step into the gate, and this takes priority at every level. Example: a white pawn at x
		// 3, y 7 gets the target x 3, y 8.
		var canGoal = configurationComponent.getConfiguration().Where(x => x.position.y == (white ? 7 : 0) && ((x.piece == (white ? piece_object.Piece.WhitePawn : piece_object.Piece.BlackPawn) && x.position.x > 0 && x.position.x < 7)));
		if (canGoal.Any())
		{
			var g = canGoal.FirstOrDefault();
			nextMove.from = g.position.ToString();
			nextMove.to = new chessboard_object.ChessboardPos(g.position.x, white ? 8 : -1).ToString();
			lastPawnPosition = nextMove.to;
		}
		else
			if (level == 1)
			{
				// Level 1 picks uniformly at random among all legal pawn moves.
				List<Move> posibleMoves = new List<Move>();
				foreach (var pawn in pawns)
				{
					var legal = legalMoves(pawn);
					foreach (var l in legal)
					{
						var move = new Move();
						move.from = pawn.position.ToString();
						move.to = l;
						posibleMoves.Add(move);
					}
				}
				// Level 1 moves the king only when no pawn can move. If the king has no move
				// either, the round ends.
				if (posibleMoves.Count == 0 && king != null)
				{
					nextMove.from = king.position.ToString();
					var kingMoves = legalMoves(king);
					if (kingMoves.Count > 0)
					{
						nextMove.to = kingMoves[UnityEngine.Random.Range(0, kingMoves.Count)];
					}
					else
					{
						noMoves = true;
					}
				}
				else
					if (posibleMoves.Count > 0)
						nextMove = posibleMoves[UnityEngine.Random.Range(0, posibleMoves.Count)];
					else
					{
						noMoves = true;
					}
			}
			else
				if (level == 2)
				{
					List<Move> posibleMoves = new List<Move>();
					foreach (var pawn in pawns)
					{
						var legal = legalMoves(pawn);
						foreach (var possibleMove in legal)
						{
							// For white, this matches any piece on the target except the black
							// king; a target holding only the opposing king therefore counts as an
							// empty square.
							var enemy = configurationComponent.getConfiguration().Where(x => (x.position.ToString() == possibleMove && (x.piece != (white ? piece_object.Piece.BlackKing : piece_object.Piece.WhiteKing))));
							// A quiet move is offered only for pawns other than the one moved last
							// time, which spreads the play across pawns.
							if (!enemy.Any() && lastPawnPosition != pawn.position.ToString())
							{
								var move = new Move();
								move.from = pawn.position.ToString();
								move.to = possibleMove;
								posibleMoves.Add(move);
							}
							else
								if (enemy.Any())
								{
									// The first capture found is played at once, ahead of any
									// quiet move.
									nextMove.from = pawn.position.ToString();
									nextMove.to = possibleMove;
									lastPawnPosition = possibleMove;
									return;
								}
						}
					}
					// The king moves only when no pawn has a quiet candidate; a capture by the
					// king is taken immediately.
					if (king != null && posibleMoves.Count == 0)
					{
						var kingMoves = legalMoves(king);
						var good = new List<Move>();
						foreach (var kingMove in kingMoves)
						{
							var enemy = configurationComponent.getConfiguration().Where(x => (x.position.ToString() == kingMove && (x.piece != (white ? piece_object.Piece.BlackKing : piece_object.Piece.WhiteKing))));
							if (enemy.Any())
							{
								nextMove.from = king.position.ToString();
								nextMove.to = kingMove;
								return;
							}
							else
							{
								var move = new Move();
								move.from = king.position.ToString();
								move.to = kingMove;
								good.Add(move);
							}
						}
						if (good.Count == 0)
						{
							noMoves = true;
							return;
						}
						nextMove = good[UnityEngine.Random.Range(0, good.Count)];
						// Clearing the last pawn after a king move lets that pawn make quiet moves
						// again on the next turn.
						lastPawnPosition = string.Empty;

					}
					else
						if (posibleMoves.Count > 0)
						{
							nextMove = posibleMoves[UnityEngine.Random.Range(0, posibleMoves.Count)];
							lastPawnPosition = nextMove.to;
						}
						else
						{
							noMoves = true;
						}
				}
				else
					if (level == 3)
					{
						// Three pools, from highest to lowest priority: posibleMoves1 are pawn
						// captures, posibleMoves are moves of a pawn next to the last-moved pawn,
						// and posibleMoves2 are quiet pawn moves.
						List<Move> posibleMoves = new List<Move>();
						List<Move> posibleMoves1 = new List<Move>();
						List<Move> posibleMoves2 = new List<Move>();
						foreach (var pawn in pawns)
						{
							if (lastPawnPosition == pawn.position.ToString())
							{
								// Matches pawns of this same side whose column differs by exactly
								// 1, on any row; only the first one found is used.
								var sideEnemies = configurationComponent.getConfiguration().Where(x =>
                                                    (x.piece == (white ? piece_object.Piece.WhitePawn : piece_object.Piece.BlackPawn) &&
                                                   Mathf.Abs(x.position.x - pawn.position.x) == 1));
								if (sideEnemies.Any())
								{
									var sideEnemy = sideEnemies.FirstOrDefault();
									var legal = legalMoves(sideEnemy);
									if (legal.Count == 0)
									{
										// If that neighbour can't move, this skips the rest of the
										// loop body, so the last-moved pawn adds no captures or
										// quiet moves this turn.
										continue;
									}
									var move = new Move();
									move.from = sideEnemy.position.ToString();
									move.to = legal[UnityEngine.Random.Range(0, legal.Count)];
									posibleMoves.Add(move);
								}
							}
							var legalPawnMoves = legalMoves(pawn);
							foreach (var possibleMove in legalPawnMoves)
							{
								// Any piece on the target, of either colour, puts the move in the
								// capture pool.
								var enemy = configurationComponent.getConfiguration().Where(x => (x.position.ToString() == possibleMove));
								if (enemy.Any())
								{
									var move = new Move();
									move.from = pawn.position.ToString();
									move.to = possibleMove;
									posibleMoves1.Add(move);
								}
								else
								{
									var move = new Move();
									move.from = pawn.position.ToString();
									move.to = possibleMove;
									posibleMoves2.Add(move);
								}
							}
						}
						string kingAttack = null;
						var goodKingMoves = new List<Move>();
						if (king != null)
						{
							var kingMoves = legalMoves(king);
							foreach (var kingMove in kingMoves)
							{
								var enemy = configurationComponent.getConfiguration().Where(x => (x.position.ToString() == kingMove));
								if (enemy.Any())
								{
									// If several king targets are occupied, the last one checked
									// is kept.
									kingAttack = enemy.FirstOrDefault().position.ToString();
								}
								else
								{
									var move = new Move();
									move.from = king.position.ToString();
									move.to = kingMove;
									goodKingMoves.Add(move);
								}
							}
						}
						// Priority order: pawn capture, then a neighbour's move, then a king
						// capture, then a quiet pawn move, then a quiet king move, and noMoves
						// when nothing is left.
						if (posibleMoves1.Count > 0)
						{
							nextMove = posibleMoves1[UnityEngine.Random.Range(0, posibleMoves1.Count)];
						}
						else
							if (posibleMoves.Count > 0)
							{
								nextMove = posibleMoves[UnityEngine.Random.Range(0, posibleMoves.Count)];
							}
							else
								if (kingAttack != null)
								{
									nextMove.from = king.position.ToString();
									nextMove.to = kingAttack;
									return;
								}
								else
									if (posibleMoves2.Count > 0)
									{
										nextMove = posibleMoves2[UnityEngine.Random.Range(0, posibleMoves2.Count)];
									}
									else
										if (goodKingMoves.Count > 0)
										{
											nextMove = goodKingMoves[UnityEngine.Random.Range(0, goodKingMoves.Count)];
										}
										else
										{
											noMoves = true;
										}
					}

	}
	private void makeWhiteMove()
	{
		makeMove(true);
		// The state is switched to move_piece even when nothing was found; Update checks noMoves
		// right after this call and redirects to make_start.
		states.moveTo("move_piece");
	}
	private void makeBlackMove()
	{
		makeMove(false);
		states.moveTo("move_piece");
	}
	private void processChoice()
	{
		var legal = true;
		// legal stays true only if every piece of the side to move has no legal move on the board.
		foreach (var pawn in configurationComponent.getConfiguration().Where(x => (whiteSide ? piece_object.isWhite(x.piece) : piece_object.isBlack(x.piece))))
		{
			legal = legal && legalMoves(pawn).Count == 0;
		}
		if (legal)
		{
			// Even with no legal board moves, a pawn of this side on the far rank in columns 1 to
			// 6 can still step into a gate, so the turn continues.
			noMoves = (!configurationComponent.getConfiguration().Where(x => (x.piece == (whiteSide ? piece_object.Piece.WhitePawn : piece_object.Piece.BlackPawn) && x.position.x > 0 && x.position.x < 7 && x.position.y == (whiteSide ? 7 : 0))).Any());
			if (noMoves)
				return;
		}

		string newPosition = string.Empty;
		piece_object.Piece piece = piece_object.Piece.None;
		// Acts only on the frame the left button goes down; on any other frame nothing happens.
		if (Input.GetMouseButtonDown(0))
		{
			Vector3 wp = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Collider2D[] touchedItems = Physics2D.OverlapPointAll(new Vector2(wp.x, wp.y));
			foreach (var touch in touchedItems)
			{
				// Only objects named like cells count; when several overlap the click, the last
				// match decides newPosition.
				if (touch.gameObject != null && touch.gameObject.name.StartsWith("generic_") && touch.gameObject.name.Contains("cell"))
				{
					newPosition = configurationComponent.chessboardComponent.getCell(touch.gameObject.transform.position).ToString();
					piece = configurationComponent.getPiece(newPosition);
				}
			}
		}
		else
			return;
		// In move_white or move_black the click selects a piece; in the choice states it picks a
		// target or a different piece.
		if (states.stateName().Contains("move"))
		{
			var sidePiece = whiteSide && piece_object.isWhite(piece) || !whiteSide && piece_object.isBlack(piece);
			if (sidePiece)
			{
				decoratorComponent.removeAllGlows();
				decoratorComponent.addGlow(newPosition, true);
				nextMove = new Move();
				nextMove.from = newPosition;
				glowPossibleMoves();
				// Moves to the choice state for this side, where the next click picks the target.
				states.nextState(true);
				return;
			}
		}
		else
		{
			// Checked before reselection, so clicking a legal target plays the move even when the
			// target holds a piece.
			if (configurationComponent.isLegal(nextMove.from, newPosition, true))
			{
				decoratorComponent.removeAllGlows();
				decoratorComponent.addGlow(newPosition, true);
				nextMove.to = newPosition;
				states.moveTo("move_piece");
			}
			else
			if (whiteSide && piece_object.isWhite(piece) || !whiteSide && piece_object.isBlack(piece))
			{
				decoratorComponent.removeAllGlows();
				decoratorComponent.addGlow(newPosition, true);
				nextMove.from = newPosition;
				glowPossibleMoves();
			}
		}

	}
	void Update()
	{
		// The state processor counts time per state, which stateTime and firstPass in the branches
		// below rely on.
		states.updateTime(Time.deltaTime);
		if (states.noStates())
		{
			// With no states left, this component turns itself off and hands control to
			// nextComponent, if one is set.
			this.enabled = false;
			if (nextComponent != null)
			{
				nextComponent.enabled = true;

			}
			return;
		}
		// Both move_white and choice_white match here; move_piece and make_start contain neither
		// colour and fall through to their own branches.
		if (states.stateName().Contains("white"))
		{
			if (playingWhite)
			{
				processChoice();
			}
			else
			{
				makeWhiteMove();
			}
			// Checked after the choice so that a stuck side ends the round in the same frame.
			if (noMoves)
			{
				states.moveTo("make_start");
			}
		}
		else
			if (states.stateName().Contains("black"))
			{
				if (playingWhite)
				{
					makeBlackMove();
				}
				else
				{
					processChoice();
				}
				if (noMoves)
				{
					states.moveTo("make_start");
				}
			}
			else
				if (states.stateName() == "move_piece")
				{
					if (states.firstPass())
					{
						// Captured on the first frame only, before the moving piece reaches the
						// destination and would be found there itself.
						removePiece = configurationComponent.getPiece(nextMove.to);
                    }
					// move advances the animation by the frame time each frame; everything below
					// runs on the frame it returns false.
					if (!configurationComponent.move(nextMove.from, nextMove.to, Time.deltaTime))
					{
						if (removePiece != piece_object.Piece.None)
						{
							configurationComponent.removePiece(nextMove.to, removePiece);
							removePiece = piece_object.Piece.None;
						}
						decoratorComponent.removeAllGlows();
						// A destination string ending in 9 or 0 is treated as a gate row, so the
						// pawn leaves the board and the moving side scores.
						if (nextMove.to.Substring(1) == "9" || nextMove.to.Substring(1) == "0")
						{
							configurationComponent.removePiece(nextMove.to, whiteSide ? piece_object.Piece.WhitePawn : piece_object.Piece.BlackPawn);

							if (whiteSide)
							{
								whitesScore++;
							}
							else
							{
								blacksScore++;
							}
							playScore.text = whitesScore.ToString() + ":" + blacksScore.ToString();
						}

						// When no pawn of either colour is left in columns 1 to 6, nobody can
						// score any more and the round ends; the early return skips the side flip,
						// which restart resets anyway.
						if (!configurationComponent.getConfiguration().Where(x => (((x.piece == piece_object.Piece.WhitePawn) || x.piece == piece_object.Piece.BlackPawn) && x.position.x > 0 && x.position.x < 7)).Any())
						{
							states.moveTo("make_start");
							return;
						}
						else
						{
							if (whiteSide)
							{
                                states.moveTo("move_black");
							}
							else
							states.moveTo("move_white");
						}
						// Flipped after the next state is chosen, so whiteSide describes the side
						// that just moved until this line.
						whiteSide = !whiteSide;
					}

				}
				else
					if (states.stateName() == "make_start")
					{
						// The result text is written once, on the first frame of make_start.
						if (states.firstPass())
						{
							if (whitesScore > blacksScore)
							{
								playScore.text = "White wins";
							}
							else
							if (whitesScore < blacksScore)
							{
								playScore.text = "Black wins";
							}
							else
							{
								playScore.text = "Draw";
							}
						}
						// After three seconds in make_start the board and the human's colour are
						// swapped, then a new round starts.
						if (states.stateTime() > 3)
						{
							configurationComponent.chessboardComponent.inverseBoard = !configurationComponent.chessboardComponent.inverseBoard;
							playingWhite = !playingWhite;
							restart();
							text.text = string.Empty;
							
						}
                                           
                    }
	}
}
