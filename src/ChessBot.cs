/*
 * Lets a chain of analyzer components choose a chess move. ChessMoveDecisionMaker passes the board
 * service, the side and the validator to each analyzer in order, and each analyzer also gets the
 * decision returned by the one before. The chain stops at the first decision marked final.
 * ChessMoveDecision carries the result as a from/to pair of squares plus flags for no moves, game
 * state and skipping the next move. AbstractAnalyzer gives subclasses helpers that list the
 * board's pieces and make or take back moves, and MoveInformation records which objects a move
 * moves and captures.
 */
using UnityEngine;
using static ScriptsPause;

public abstract class AbstractAnalyzer : MonoBehaviour
{
	/// <summary>
	/// Receives the decision the previous analyzer returned. Returning a decision with isFinal set
	/// ends the chain in getNextMove.
	/// </summary>
	public abstract ChessMoveDecision decide(board_2D_service configuration, bool whiteSide, chess_move_validator validator, ChessMoveDecision previousDecision);

	/// <summary>
	/// Scans every cell with x in the outer loop and y in the inner loop, and returns the non-null
	/// pieces in that order. An empty board gives an empty list.
	/// </summary>
	protected static System.Collections.Generic.List<chess_piece> configurationPieces(board_2D_service configuration)
	{
		System.Collections.Generic.List<chess_piece> result = new System.Collections.Generic.List<chess_piece>();
		
		for (uint x = 0; x < configuration.Width; x++)
		{
			for (uint y = 0; y < configuration.Height; y++)
			{
				chess_piece piece = configuration.GetChessPieceAt(new board_2D_position(x,y));
				if (piece != null)
				{
					result.Add(piece);
				}
			}
		}
		
		return result;
	}
	
	protected void makeMove(board_2D_service configuration, board_2D_position from, board_2D_position to)
	{
		configuration.MakeMove(from, to);
	}

	protected void takeBack(board_2D_service configuration)
	{
		configuration.TakeBack();
	}
	
	[System.Obsolete]
	protected System.Collections.Generic.List<string> piecePossibleMoves(board_2D_position origin, chess_move_validator validator)
	{						
		return validator.GetPossibleMoves(origin);
	}
}

public class ChessConfiguration
{
	/// <summary>
	/// Holds only occupied squares. getPiece reads an absent square as null, and removePiece does
	/// nothing for an absent square.
	/// </summary>
	private System.Collections.Generic.Dictionary< board_2D_position, chess_piece > configuration = new System.Collections.Generic.Dictionary<board_2D_position, chess_piece>();
	
	public void setPiece(board_2D_position position, chess_piece piece)
	{
		configuration[position] = piece;
	}
	
	public chess_piece getPiece(board_2D_position position)
	{
		if (!configuration.ContainsKey(position))
		{
			return null;
		}
	
		return configuration[position];
	}
	
	public void removePiece(board_2D_position position)
	{
		if (configuration.ContainsKey(position))
		{
			configuration.Remove (position);
		}
	}
}

public class ChessMoveDecision
{
	private bool stale = false;
	private GameState state = GameState.PROCESS;
	private int soccerPromotedY;
	
	// Final decision
	private bool final = true;
	/// <summary>
	/// These are the squares of a final decision and are read only through the guarded getters
	/// below.
	/// </summary>
	private string from;
	private string to;
	private bool skipMove = false;

	public ChessMoveDecision()
	{
	}
	
	// Copy constructor
	public ChessMoveDecision(ChessMoveDecision other)
	{
		// Positions are copied only from a final decision, because their getters throw on a
		// non-final one.
		isFinal = other.isFinal;
		noMoves = other.noMoves;
		gameState = other.gameState;
		soccerPromotedPawnY = other.soccerPromotedPawnY;
		skipNextMove = other.skipNextMove;
		
		if(other.isFinal)
		{
			fromPosition = other.fromPosition;
			toPosition = other.toPosition;
		}

	}
	
	virtual public bool isFinal
	{
		set{this.final = value;}
		get{ return this.final; }
	}
	
	virtual public bool noMoves
	{
		set{this.stale = value;}
		get{ return this.stale; }
	}
	
	virtual public GameState gameState
	{
		set{this.state = value;}
		get{ return this.state; }
	}

	virtual public int soccerPromotedPawnY
	{
		set{this.soccerPromotedY = value;}
		get{ return this.soccerPromotedY; }
	}
	
	virtual public string fromPosition
	{
		set{ this.from = value; }
		get
		{
			// Reading a square of a non-final decision throws. So does reading a square that was
			// set to an empty string, so callers must check isFinal first.
			if(isFinal)
			{
				if(from == string.Empty)
				{
					throw new System.Exception("No 'from' position for final decision");
				}
				return this.from;
			}
			else
			{
				throw new System.Exception("Cannot return 'from' position for not final decision");
			}
		}
	}
	
	virtual public string toPosition
	{
		set{ this.to = value; }
		get
		{
			if(isFinal)
			{
				if(to == string.Empty)
				{
					throw new System.Exception("No 'to' position for final decision");
				}
				return this.to;
			}
			else
			{
				throw new System.Exception("Cannot return 'to' position for not final decision");
			}
		}
	}
	
	virtual public bool skipNextMove
	{
		set{this.skipMove = value;}
		get{ return this.skipMove; }
	}
	
	public enum GameState
	{                  
		PROCESS,
		
		CHECK_TO_WHITE,
		CHECK_TO_BLACK,
		
		MATE_TO_BLACK,
		MATE_TO_WHITE,
		
		STALEMATE,
		
		SOCCER_PROMOTE
	}
}

public class ChessMoveDecisionMaker : MonoBehaviour {

	[SerializeField]
	private AbstractAnalyzer[] analyzers;

	[SerializeField]
	private board_2D_service boardService;

	[SerializeField]
	private chess_move_validator validator;
	
	/// <summary>
	/// Starts with a non-final decision that has moves and hands it to the first analyzer. Each
	/// later analyzer receives what the previous one returned. The first final decision is logged
	/// with the side and analyzer name, then returned.
	/// </summary>
	public virtual ChessMoveDecision getNextMove(bool whiteSide)
	{
		ChessMoveDecision result = new ChessMoveDecision();
		
		// Dummy move
		result.noMoves = true;
		result.isFinal = true;
		
		ChessMoveDecision currentDecision = new ChessMoveDecision();
		currentDecision.noMoves = false;
		currentDecision.isFinal = false;
		
		foreach (AbstractAnalyzer analyzer in this.analyzers)
		{			
			currentDecision = analyzer.decide(boardService, whiteSide, validator, currentDecision);

			if (currentDecision.isFinal)
			{
				Debug.Log((whiteSide ? "White: " : "Black: ") + analyzer.ToString() + (currentDecision.noMoves ? " NO MOVES" : string.Empty));
				return currentDecision;
			}
		}
				
		// Reached when analyzers is empty or none returned a final decision. The result is then
		// final with noMoves set.
		return result;
	}
}

public class MoveInformation
{
	public GameObject piece;
	public GameObject captured;
	
	public board_2D_position from;
	public board_2D_position to;
	
	public board_2D_position capturedPosition;
	
	/// <summary>
	/// Reads the moving object at from before the move is made. For an en passant move, the
	/// captured object is the pawn reported by pawn_move, with that pawn's own square. Otherwise
	/// the captured object is whatever GetBoardObjectAt reports for to, with to as its square.
	/// </summary>
	public void initialize(board_2D_service configuration, board_2D_position fromPosition, board_2D_position toPosition)
	{
		from = fromPosition;
		to = toPosition;
		
		piece = configuration.GetBoardObjectAt(from);
		
		GameObject enPassantCaptured = pawn_move.checkEnPassantMove(configuration, from, to);
		if (enPassantCaptured != null)
		{
			captured = enPassantCaptured;
			capturedPosition = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(enPassantCaptured));
		}
		else
		{
			captured = configuration.GetBoardObjectAt(to);
			capturedPosition = to;
		}
	}
	
	public override string ToString()
	{
		// Returns an empty string until initialize has set both squares. After that it returns the
		// two squares' notations joined, from first.
		if (from == null || to == null)
		{
			return string.Empty;
		}
		
		return from.PosInChessNotation + to.PosInChessNotation;
	}
}
