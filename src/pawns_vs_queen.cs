/*
 * Runs a pawns-against-queen mini game on a piece_configuration board. One side follows mouse
 * clicks and the other is played by a simple move picker; controlQueen decides which. Start saves
 * inactive clones of the starting pieces as templates, and restart rebuilds the board and a fresh
 * state_processor from them. Each frame Update branches on the current state name: the white and
 * black states choose or wait for a move into nextMove, move_piece animates it and then ends the
 * game or passes the turn, and make_start shows the result before restarting. When the state list
 * is empty the component disables itself and enables nextComponent.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using ChessboardPos = chessboard_object.ChessboardPos;
using container = piece_object.container;
using Piece = piece_object.Piece;

public class pawns_vs_queen : MonoBehaviour
{
	public piece_configuration configurationComponent;
	public chessboard_decorator decoratorComponent;
	/// <summary>
	/// Enabled by Update once the state list is empty; it may be null.
	/// </summary>
	public MonoBehaviour nextComponent;
	/// <summary>
	/// When true the player moves the black queen by mouse and makePawnsMove plays the white pawns;
	/// when false the player moves pawns and makeQueenMove plays the queen.
	/// </summary>
	public bool controlQueen;

	class Move
	{
		public string from;
		public string to;
	}
	
	/// <summary>
	/// Turn state machine, rebuilt by every restart; Update branches on substrings of its current
	/// state name.
	/// </summary>
	state_processor states;

	public GUIText text;

	/// <summary>
	/// Move being chosen or played: both move pickers and the click handlers write from and to
	/// here, and the move_piece state reads them.
	/// </summary>
	Move nextMove;

	/// <summary>
	/// Inactive template of the black queen taken in Start, cloned back onto the board by restart.
	/// The local variables named queen in the move pickers hide this field and refer to the live
	/// board piece.
	/// </summary>
	container queen;

	/// <summary>
	/// Inactive templates of every starting piece other than the black queen, not only pawns.
	/// </summary>
	List<container> pawns = new List<container>();

	/// <summary>
	/// Set by a move picker when it finds no move; Update then shows "No moves" and switches to
	/// make_start.
	/// </summary>
	bool stale;

	bool whiteSide = true;
	
	/// <summary>
	/// Set by makePawnsMove when a pawn can already capture the queen; Update then ends the game as
	/// "Captured!" without playing that capture.
	/// </summary>
	bool queenAttacked;

	/// <summary>
	/// True until the pawn side makes its scripted opening move; restart sets it again.
	/// </summary>
	bool firstMove;

	/// <summary>
	/// Type of the piece on the destination when the move starts. It is read in the first pass of
	/// move_piece because after arrival the mover shares that cell.
	/// </summary>
	Piece removePiece;

	void __I_AM_IOS_LINQ_HACK_FUNC()
	{
		List<int> __hack0 = new List<int>();
	}

	/// <summary>
	/// Copies the piece type and position into a new container and instantiates a separate
	/// GameObject at the same transform, so destroying the board copy leaves the template alive.
	/// </summary>
	container makeClone(container other, bool active)
	{
		container result = new container();
		result.piece = other.piece;
		result.position = other.position;
		result.gameObject = Instantiate(other.gameObject, other.gameObject.transform.position, other.gameObject.transform.rotation) as GameObject;
		result.gameObject.SetActive(active);
		return result;
	}

	// Use this for initialization
	void Start () 
	{
		// Templates are kept inactive so they stay hidden; restart destroys the board objects they
		// were cloned from.
		foreach (container info in configurationComponent.getConfiguration())
		{
			if (info.piece == Piece.BlackQueen)
			{
				queen = makeClone(info, false);
			}
			else
			{
				pawns.Add(makeClone(info, false));
			}
		}
		restart();
	}

	/// <summary>
	/// Resets the game: a new state machine, the opening flag and the turn flag, then the board is
	/// replaced with active clones of the templates.
	/// </summary>
	void restart()
	{
		nextMove = new Move();
		firstMove = true;
		states = new state_processor();
		states.addState("move_white");
		states.addState("choice_white");
		states.addState("move_black");
		states.addState("choice_black");
		states.addState("move_piece");
		states.addState("make_start");
		foreach (container info in configurationComponent.getConfiguration())
		{
			Destroy(info.gameObject);
		}
		// The list is cleared after its objects are destroyed so it holds no containers whose
		// GameObjects are gone; the queen clone is appended last.
		configurationComponent.getConfiguration().Clear();
		foreach (container info in pawns)
		{
			configurationComponent.getConfiguration().Add(makeClone(info, true));
		}
		configurationComponent.getConfiguration().Add(makeClone(queen, true));
		// Moves every new clone's transform onto its cell, since each clone was created at its
		// template's transform.
		configurationComponent.updateScreenPositions();
		whiteSide = true;
	}
	
	/// <summary>
	/// Scans all 64 cells and glows each one that isLegal accepts as a destination from
	/// nextMove.from; considerOther is true, so captures are included.
	/// </summary>
	void glowPossibleMoves()
	{
		for (int x = 0; x < 8; ++x)
		{
			for (int y = 0; y < 8; ++y)
			{
				if (configurationComponent.isLegal(nextMove.from, new ChessboardPos(x, y).ToString(), true))
				{
					decoratorComponent.addGlow(new ChessboardPos(x, y).ToString(), false);
				}
			}
		}
	}

	/// <summary>
	/// Pairs each container with a Random.value key and sorts by that key. It returns a new list
	/// and leaves the input in its order; an empty list gives an empty list.
	/// </summary>
	List<container> randomShuffle(List<container> list)
	{
		List<KeyValuePair<container, float>> valueRandom = new List<KeyValuePair<container, float>>();
		foreach (container info in list)
		{
			valueRandom.Add(new KeyValuePair<container, float>(info, Random.value));
		}
		List<KeyValuePair<container, float>> valueSorted = valueRandom.ToList();
		valueSorted.Sort(
			delegate (KeyValuePair<container, float> a, KeyValuePair<container, float> b)
			{
				return (a.Value.CompareTo(b.Value));
			}
		);
		List<container> result = new List<container>();
		foreach (KeyValuePair<container, float> info in valueSorted)
		{
			result.Add(info.Key);
		}
		return result;
	}

	/// <summary>
	/// Chooses the pawns' move into nextMove, or sets queenAttacked or stale instead. In order it
	/// tries the scripted opening, a queen capture, a defence of a pawn the queen attacks, and then
	/// a random one-square push.
	/// </summary>
	void makePawnsMove()
	{
		List<container> myPawns = configurationComponent.getConfiguration().Where(x => x.piece == Piece.WhitePawn).ToList();
		container queen = configurationComponent.getConfiguration().Where(x => x.piece == Piece.BlackQueen).FirstOrDefault();
		queenAttacked = false;
		stale = false;
		// Opening: the pawn on rank 1 of the queen's file steps to rank 2, so with the queen on
		// file 3 that is (3,1) to (3,2). No legality check is made.
		if (firstMove)
		{
			nextMove.from = new ChessboardPos(queen.position.x, 1).ToString();
			nextMove.to = new ChessboardPos(queen.position.x, 2).ToString();
			firstMove = false;
			return;
		}
		// If any pawn can take the queen, the picker stops with queenAttacked set and leaves
		// nextMove as it was.
		foreach (container info in myPawns)
		{
			if (configurationComponent.isLegal(info.position.ToString(), queen.position.ToString(), true))
			{
				queenAttacked = true;
				return;
			}
		}
		// Only the first pawn in list order that the queen can capture is considered for defence.
		container blockedPawn = null;
		foreach (container info in myPawns)
		{
			if (configurationComponent.isLegal(queen.position.ToString(), info.position.ToString(), true))
			{
				blockedPawn = info;
				break;
			}
		}
		if (blockedPawn != null)
		{
			// Looks two ranks behind the attacked pawn on each diagonal. A pawn there that steps
			// forward lands diagonally behind the attacked pawn, so it defends it. For a pawn on
			// (4,5) it checks (3,3) and (5,3). This advance is taken only if isLegal allows it.
			ChessboardPos toFront = new ChessboardPos(blockedPawn.position.x - 1, blockedPawn.position.y - 2);
			ChessboardPos toBack = new ChessboardPos(blockedPawn.position.x + 1, blockedPawn.position.y - 2);
			if (configurationComponent.getPiece(toFront.ToString()) == Piece.WhitePawn
			    && configurationComponent.isLegal(toFront.ToString(), new ChessboardPos(toFront.x, toFront.y + 1).ToString(), true))
			{
				nextMove.from = toFront.ToString();
				nextMove.to = new ChessboardPos(toFront.x, toFront.y + 1).ToString();
				return;
			}
			else if (configurationComponent.getPiece(toBack.ToString()) == Piece.WhitePawn
			         && configurationComponent.isLegal(toBack.ToString(), new ChessboardPos(toBack.x, toBack.y + 1).ToString(), true))
			{
				nextMove.from = toBack.ToString();
				nextMove.to = new ChessboardPos(toBack.x, toBack.y + 1).ToString();
				return;
			}
			else
			{
				// As a fallback the attacked pawn is pushed one square, if the queen could not
				// capture it there and the push is legal. Otherwise control falls through to the
				// random choice below.
				nextMove.from = blockedPawn.position.ToString();
				nextMove.to = new ChessboardPos(blockedPawn.position.x, blockedPawn.position.y + 1).ToString();
				if (configurationComponent.isLegal(queen.position.ToString(), nextMove.to, true))
				{
					// continue
				}
				else
				{
					if (configurationComponent.isLegal(nextMove.from, nextMove.to, true))
					{
						return;
					}
				}
			}
		}
		// random, shuffle
		myPawns = randomShuffle(myPawns);
		// Tries each pawn in shuffled order with a one-square push; two-square pushes and captures
		// are not chosen here, and the first legal push is kept.
		foreach (container info in myPawns)
		{
			nextMove.from = info.position.ToString();
			nextMove.to = new ChessboardPos(info.position.x, info.position.y + 1).ToString();
			if (configurationComponent.isLegal(nextMove.from, nextMove.to, true))
			{
				return;
			}
		}
		// Reached when no pawn can advance; nextMove then holds the last push tried.
		stale = true;
	}

	/// <summary>
	/// Chooses the queen's move into nextMove or sets stale. It first looks for a pawn it can take
	/// without any remaining pawn able to retake, then for a random square sharing a rank or file
	/// with some pawn.
	/// </summary>
	void makeQueenMove()
	{
		List<container> myPawns = configurationComponent.getConfiguration().Where(x => x.piece == Piece.WhitePawn).ToList();
		container queen = configurationComponent.getConfiguration().Where(x => x.piece == Piece.BlackQueen).FirstOrDefault();
		stale = false;
		// capture
		foreach (container pawn in myPawns)
		{
			if (configurationComponent.isLegal(queen.position.ToString(), pawn.position.ToString(), true))
			{
				nextMove.from = queen.position.ToString();
				nextMove.to = pawn.position.ToString();
				// The capture is simulated on a shallow copy: the queen copy takes the pawn's
				// position and the pawn copy is removed, so the live board is untouched.
				List<container> clone = piece_configuration.copyOf(configurationComponent.getConfiguration());
				container capturedPawn = clone.Find(x => x.position == pawn.position);
				container queenClone = clone.Find(x => x.position == queen.position);
				queenClone.position = capturedPawn.position;
				clone.Remove(capturedPawn);
				bool safe = false;
				// isLegalFor tests each remaining pawn on the copy. A pawn on (3,4) makes a
				// capture on (4,5) unsafe, because it can take diagonally onto the queen's new
				// square.
				foreach (container otherPawn in clone.Where(x => x.piece == Piece.WhitePawn))
				{
					if (configurationComponent.isLegalFor(clone,
					                                      otherPawn.position.ToString(),
					                                      queenClone.position.ToString(),
					                                      true))
					{
						safe = true;
					}
				}
				// A defended capture is skipped and the next pawn is tried; an undefended one is
				// committed with nextMove already set.
				if (safe)
				{
					continue;
				}
				else
				{
					return;
				}
			}
		}
		// For each pawn in random order it tries the square on the queen's rank in the pawn's
		// file, then the square on the queen's file in the pawn's rank. With the queen on (2,6)
		// and a pawn on (5,3) that is (5,6) and then (2,3).
		nextMove.from = queen.position.ToString();
		myPawns = randomShuffle(myPawns);
		foreach (container info in myPawns)
		{
			nextMove.to = new ChessboardPos(info.position.x, queen.position.y).ToString();
			if (configurationComponent.isLegal(nextMove.from, nextMove.to, true))
			{
				return;
			}
			nextMove.to = new ChessboardPos(queen.position.x, info.position.y).ToString();
			if (configurationComponent.isLegal(nextMove.from, nextMove.to, true))
			{
				return;
			}
		}
		// No legal target was found for any pawn; this includes an empty pawn list.
		stale = true;
	}

	// Update is called once per frame
	void Update ()
	{
		// The state clock advances before any branch, so stateTime and firstPass reflect this
		// frame.
		states.updateTime(Time.deltaTime);
		if (states.noStates())
		{
			enabled = false;
			if (nextComponent != null)
			{
				nextComponent.enabled = true;
			}
			return;
		}
		// The branches below are checked one after another, not as else-if, so a switch to
		// move_piece or make_start is handled later in the same frame.
		if (states.stateName().Contains("white"))
		{
			if (controlQueen)
			{
				makePawnsMove();
				if (queenAttacked || stale)
				{
					states.moveTo("make_start");
					text.text = "Captured!";
					if (stale)
					{
						text.text = "No moves";
					}
				}
				else
				{
					states.moveTo("move_piece");
				}
			}
			else
			{
				string cell = string.Empty;
				Piece piece = Piece.None;
				// Without a click this frame Update returns here. Only objects named with the
				// prefix generic_ and containing cell count, so piece colliders named
				// generic_piece are ignored; the last matching cell wins, and a miss leaves cell
				// empty.
				if (Input.GetMouseButtonDown(0))
				{
					Vector3 camPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					Collider2D[] colliders = Physics2D.OverlapPointAll(new Vector2(camPos.x, camPos.y));
					foreach (Collider2D col in colliders)
					{
						if (col.gameObject != null)
						{
							if (col.gameObject.name.StartsWith("generic_") && col.gameObject.name.Contains("cell"))
							{
								cell = configurationComponent.chessboardComponent.getCell(col.gameObject.transform.position).ToString();
								piece = configurationComponent.getPiece(cell);
							}
						}
					}
				}
				else
				{
					return;
				}
				
				// In the move step only a click on a white pawn is accepted: it becomes the
				// selection, its targets glow, and nextState leaves the move step.
				if (states.stateName().Contains("move"))
				{
					if (piece == Piece.None)
					{
					}
					else if ((piece == Piece.WhitePawn) == false)
					{
					}
					else
					{
						decoratorComponent.removeAllGlows();
						decoratorComponent.addGlow(cell, true);
						nextMove = new Move();
						nextMove.from = cell;
						glowPossibleMoves();
						states.nextState(true);
						return;
					}
				}
				else
				{
					// In choice_*, a click on a legal target commits the move. Any other click
					// reselects from that cell, even if it is empty, unless it holds an enemy piece.
					if (configurationComponent.isLegal(nextMove.from, cell, true))
					{
						decoratorComponent.removeAllGlows();
						decoratorComponent.addGlow(cell, true);
						nextMove.to = cell;
						states.moveTo("move_piece");
					}
					else if (piece != Piece.BlackQueen)
					{
						decoratorComponent.removeAllGlows();
						decoratorComponent.addGlow(cell, true);
						nextMove.from = cell;
						glowPossibleMoves();
					}
				}
			}
		}
		// Mirrors the white branch with the roles swapped: clicks select the black queen, and a
		// click on a white pawn does not reselect.
		if (states.stateName().Contains("black"))
		{
			if (controlQueen == false)
			{
				makeQueenMove();
				if (stale)
				{
					text.text = "No moves";
					states.moveTo("make_start");
				}
				else
				{
					states.moveTo("move_piece");
				}
			}
			else
			{
				string cell = string.Empty;
				Piece piece = Piece.None;
				if (Input.GetMouseButtonDown(0))
				{
					Vector3 camPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					Collider2D[] colliders = Physics2D.OverlapPointAll(new Vector2(camPos.x, camPos.y));
					foreach (Collider2D col in colliders)
					{
						if (col.gameObject != null)
						{
							if (col.gameObject.name.StartsWith("generic_") && col.gameObject.name.Contains("cell"))
							{
								cell = configurationComponent.chessboardComponent.getCell(col.gameObject.transform.position).ToString();
								piece = configurationComponent.getPiece(cell);
							}
						}
					}
				}
				else
				{
					return;
				}
				
				if (states.stateName().Contains("move"))
				{
					if (piece == Piece.None)
					{
					}
					else if (piece != Piece.BlackQueen)
					{
					}
					else
					{
						decoratorComponent.removeAllGlows();
						decoratorComponent.addGlow(cell, true);
						nextMove = new Move();
						nextMove.from = cell;
						glowPossibleMoves();
						states.nextState(true);
						return;
					}
				}
				else
				{
					if (configurationComponent.isLegal(nextMove.from, cell, true))
					{
						decoratorComponent.removeAllGlows();
						decoratorComponent.addGlow(cell, true);
						nextMove.to = cell;
						states.moveTo("move_piece");
					}
					else if (piece != Piece.WhitePawn)
					{
						decoratorComponent.removeAllGlows();
						decoratorComponent.addGlow(cell, true);
						nextMove.from = cell;
						glowPossibleMoves();
					}
				}
			}
		}
		if (states.stateName() == "move_piece")
		{
			if (states.firstPass())
			{
				// Read before the animation starts because after arrival getPiece would return
				// whichever container at that cell comes first in the list.
				removePiece = configurationComponent.getPiece(nextMove.to);
			}
			// move returns false once the piece has arrived, or at once if no piece stands on
			// nextMove.from; in both cases the turn is resolved below.
			if (configurationComponent.move(nextMove.from, nextMove.to, Time.deltaTime) == false)
			{
				bool removedQueen = false;
				if (removePiece != Piece.None)
				{
					// Removal matches both cell and type, so only the captured piece goes and the
					// mover now sharing its cell stays.
					configurationComponent.removePiece(nextMove.to, removePiece);
					removedQueen = Piece.BlackQueen == removePiece;
					removePiece = Piece.None;
				}
				decoratorComponent.removeAllGlows();
				if (removedQueen)
				{
					states.moveTo("make_start");
					text.text = controlQueen ? "You lost" : "You win";
					return;
				}
				// A pawn reaching rank 7 ends the game in the pawns' favour.
				if (configurationComponent.getConfiguration().Where(x => x.piece == Piece.WhitePawn && x.position.y == 7).Count() > 0)
				{
					states.moveTo("make_start");
					if (controlQueen)
					{
						text.text = "You lost";
					}
					else
					{
						text.text = "You win";
					}
					return;
				}
				// The queen side wins once no white pawn is left.
				if (configurationComponent.getConfiguration().Where(x => x.piece == Piece.WhitePawn).Count() == 0)
				{
					states.moveTo("make_start");
					if (controlQueen)
					{
						text.text = "You win";
					}
					else
					{
						text.text = "You lost";
					}
					return;
				}
				// whiteSide records who just moved, so the turn passes to the other side and the
				// flag flips.
				if (whiteSide)
				{
					states.moveTo("move_black");
				}
				else
				{
					states.moveTo("move_white");
				}
				whiteSide = !whiteSide;
			}
			return;
		}
		// Shows the result for just over three seconds of this state, then rebuilds the board and
		// clears the text.
		if (states.stateName() == "make_start")
		{
			if (states.stateTime() > 3.0f)
			{
				restart();
				text.text = string.Empty;
			}
			return;
		}
	}
}
