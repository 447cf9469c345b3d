/*
 * Holds the board's pieces as a list of containers and answers questions about it: which piece
 * stands on a cell, whether a move is legal, and how to animate one. The list is built lazily from
 * the parallel arrays initialPieces and initialPositions, by whichever of getConfiguration or
 * Start runs first. move is called once per frame and keeps its progress in the movement field
 * until the piece arrives. isLegal checks each piece's move shape and, with considerOther,
 * blocking and capture rules through getPiece. isLegalFor runs the same checks on another list by
 * swapping it in briefly.
 */
using UnityEngine;
using System.Linq;

using ChessboardPos = chessboard_object.ChessboardPos;
using container = piece_object.container;
using Piece = piece_object.Piece;

using List_container = System.Collections.Generic.List<piece_object.container>;

public class piece_configuration : MonoBehaviour
{
	/// <summary>
	/// Indexed by the integer value of Piece when pieces are created.
	/// </summary>
	public Sprite[] pieceSprites;

	/// <summary>
	/// Parallel to initialPositions: entry i is placed on cell string i, so initialPositions needs
	/// at least as many entries.
	/// </summary>
	public Piece[] initialPieces;
	public string[] initialPositions;
	public chessboard_object chessboardComponent;
	/// <summary>
	/// Seconds a move animation lasts; move adds dt / moveDuration to the progress on each call.
	/// </summary>
	public float moveDuration;

	/// <summary>
	/// Live board list. getPiece and the legality checks read this field, and isLegalFor swaps it
	/// out for one call.
	/// </summary>
	List_container configuration;

	/// <summary>
	/// Animation in progress: world start and end points, progress counted up from 0, and the
	/// container being moved.
	/// </summary>
	class Movement
	{
		public Vector3 from;
		public Vector3 to;
		public float interpolation;
		public container what;
	}

	Movement movement;

	/// <summary>
	/// Builds a sprite GameObject with a BoxCollider2D under the board parent at the cell's world
	/// position, and wraps it in a container with the given type and the parsed cell.
	/// </summary>
	public static container createPiece(Piece piece, Sprite sprite, chessboard_object chessboardComponent, string cell)
	{
		GameObject pieceObject = new GameObject("generic_piece");
		pieceObject.transform.parent = chessboardComponent.boardParent;
		pieceObject.AddComponent<SpriteRenderer>().sprite = sprite;
		pieceObject.GetComponent<SpriteRenderer>().sortingLayerName = chessboardComponent.sortingLayer;
		// Sorting order two above the board's own, so the piece draws over anything at the base
		// order.
		pieceObject.GetComponent<SpriteRenderer>().sortingOrder = chessboardComponent.sortingOrder + 2;
		pieceObject.transform.position = chessboardComponent.getPosition(chessboardComponent.fromString(cell), false);
		pieceObject.AddComponent<BoxCollider2D>();
		return new container()
		{
			gameObject = pieceObject,
			piece = piece,
			position = chessboardComponent.fromString(cell)
		};
	}

	List_container preparePieces()
	{
		List_container result = new List_container();
		int counter = 0;
		foreach (Piece piece in initialPieces)
		{
			result.Add(createPiece(piece, pieceSprites[(int)piece], chessboardComponent, initialPositions[counter]));
			++counter;
		}
		return result;
	}

	/// <summary>
	/// Animates one step per call and returns true while the piece is still travelling. The first
	/// call finds the piece on from and starts a Movement; later calls keep that Movement and
	/// ignore from. With moveDuration 0.5 and dt 0.25 the second call reaches 1.0, sets the piece's
	/// cell to to and returns false. Returns false at once if no piece stands on from.
	/// </summary>
	public bool move(string from, string to, float dt)
	{
		if (movement == null)
		{
			foreach (container info in configuration)
			{
				if (info.position == chessboardComponent.fromString(from))
				{
					movement = new Movement();
					movement.what = info;
					movement.from = chessboardComponent.getPosition(info.position, true);
					movement.to = chessboardComponent.getPosition(chessboardComponent.fromString(to), true);
					break;
				}
			}
			if (movement == null)
			{
				return false;
			}
		}
		// Vector3.Lerp clamps its factor, so overshooting on the last step still leaves the sprite
		// exactly on the target.
		movement.interpolation += dt / moveDuration;
		movement.what.gameObject.transform.position = Vector3.Lerp(movement.from, movement.to, movement.interpolation);
		if (movement.interpolation >= 1.0f)
		{
			// The logical cell changes only on arrival, so during the animation getPiece still
			// reports the piece on its start cell.
			movement.what.position = chessboardComponent.fromString(to);
			movement = null;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Linear search by cell string: the first matching container wins, and Piece.None means no
	/// container is there.
	/// </summary>
	public Piece getPiece(string cell)
	{
		foreach (container info in configuration)
		{
			if (info.position.ToString() == cell)
			{
				return info.piece;
			}
		}
		return Piece.None;
	}

	/// <summary>
	/// Removes the first container matching both cell and type and destroys its GameObject; nothing
	/// happens when none matches.
	/// </summary>
	public void removePiece(string cell, Piece piece)
	{
		int index = configuration.FindIndex(x => x.position.ToString() == cell && x.piece == piece);
		if (index > -1)
		{
			Destroy(configuration[index].gameObject);
			configuration.RemoveAt(index);
		}
	}

	/// <summary>
	/// Builds the list on first request, so other components can read it before this component's
	/// Start runs.
	/// </summary>
	public List_container getConfiguration()
	{
		if (configuration == null)
		{
			configuration = preparePieces();
		}
		return configuration;
	}

	// Use this for initialization
	void Start ()
	{
		if (configuration == null)
		{
			configuration = preparePieces();
		}
	}

	/// <summary>
	/// Places each sprite on its cell's world position; this call passes false to getPosition,
	/// while move passes true.
	/// </summary>
	public void updateScreenPositions()
	{
		foreach (container info in configuration)
		{
			info.gameObject.transform.position = chessboardComponent.getPosition(info.position, false);
		}
	}

	/// <summary>
	/// Points configuration at the given list for a single isLegal call and then restores it, so
	/// the checks and getPiece read the other list.
	/// </summary>
	public bool isLegalFor(List_container otherConfiguration, string from, string to, bool considerOther = false)
	{
		List_container ourConfiguration = configuration;
		configuration = otherConfiguration;
		bool result = isLegal(from, to, considerOther);
		configuration = ourConfiguration;
		return result;
	}
	
	/// <summary>
	/// Creates new container objects holding the same GameObject, piece and position, so
	/// reassigning fields on a copy leaves the originals as they were.
	/// </summary>
	public static List_container copyOf(List_container otherConfiguration)
	{
		List_container results = new List_container();
		foreach (container info in otherConfiguration)
		{
			container clone = new container();
			clone.gameObject = info.gameObject;
			clone.piece = info.piece;
			clone.position = info.position;
			results.Add(clone);
		}
		return results;
	}

	/// <summary>
	/// Returns whether the piece on from may go to to. Without considerOther only the move's shape
	/// is checked. With it, pawns gain diagonal captures and lose blocked pushes, and rooks,
	/// bishops and queens need a clear path; knights and kings get only the shape check.
	/// </summary>
	public bool isLegal(string from, string to, bool considerOther = false)
	{
		// Moving to the same cell is never legal, and neither is moving from an empty cell or one
		// holding an Obstacle or Target.
		if (from == to)
		{
			return false;
		}
		Piece fromPiece = getPiece(from);
		if (fromPiece == Piece.None || fromPiece == Piece.Obstacle || fromPiece == Piece.Target)
		{
			return false;
		}
		ChessboardPos fromPos = chessboardComponent.fromString(from);
		ChessboardPos toPos = chessboardComponent.fromString(to);
		Piece toPiece = getPiece(to);
		// Landing on a piece of the same colour is refused for every type, so the path checks need
		// not test the destination.
		if (piece_object.isWhite(fromPiece) && piece_object.isWhite(toPiece))
		{
			return false;
		}
		else if (piece_object.isBlack(fromPiece) && piece_object.isBlack(toPiece))
		{
			return false;
		}
		// White pawns move up the board: from rank 1 one or two squares, such as (2,1) to (2,3),
		// and elsewhere exactly one.
		if (fromPiece == Piece.WhitePawn)
		{
			int dist = toPos.y - fromPos.y;
			bool predictedResult = false;
			if (fromPos.y == 1)
			{
				predictedResult = dist > 0 && dist < 3 && toPos.x == fromPos.x;
			}
			else
			{
				predictedResult = dist == 1 && toPos.x == fromPos.x;
			}
			// handle capture
			if (considerOther)
			{
				// A diagonal step one rank ahead counts only if the target is occupied. A straight
				// push must land on an empty cell, and a two-square push also needs the skipped
				// cell empty.
				Piece backCapture = getPiece(new ChessboardPos(fromPos.x - 1, fromPos.y + 1).ToString());
				Piece frontCapture = getPiece(new ChessboardPos(fromPos.x + 1, fromPos.y + 1).ToString());
				if (toPos.x == fromPos.x - 1 && toPos.y == fromPos.y + 1 && piece_object.isWhite(backCapture) == false)
				{
					predictedResult = predictedResult || toPiece != Piece.None;
				}
				else if (toPos.x == fromPos.x + 1 && toPos.y == fromPos.y + 1 && piece_object.isWhite(frontCapture) == false)
				{
					predictedResult = predictedResult || toPiece != Piece.None;
				}
				else
				{
					Piece blockPiece = getPiece(to);
					predictedResult = predictedResult && blockPiece == Piece.None;
					if (dist == 2)
					{
						blockPiece = getPiece(new ChessboardPos(toPos.x, toPos.y - 1).ToString());
						predictedResult = predictedResult && blockPiece == Piece.None;
					}
				}
			}
			return predictedResult;
		}
		// Black pawns mirror white ones: they move down the board and take the double step from
		// rank 6.
		if (fromPiece == Piece.BlackPawn)
		{
			int dist = fromPos.y - toPos.y;
			bool predictedResult = false;
			if (fromPos.y == 6)
			{
				predictedResult = dist > 0 && dist < 3 && toPos.x == fromPos.x;
			}
			else
			{
				predictedResult = dist == 1 && toPos.x == fromPos.x;
			}
			// handle capture
			if (considerOther)
			{
				Piece backCapture = getPiece(new ChessboardPos(fromPos.x - 1, fromPos.y - 1).ToString());
				Piece frontCapture = getPiece(new ChessboardPos(fromPos.x + 1, fromPos.y - 1).ToString());
				if (toPos.x == fromPos.x - 1 && toPos.y == fromPos.y - 1 && piece_object.isBlack(backCapture) == false)
				{
					predictedResult = predictedResult || toPiece != Piece.None;
				}
				else if (toPos.x == fromPos.x + 1 && toPos.y == fromPos.y - 1 && piece_object.isBlack(frontCapture) == false)
				{
					predictedResult = predictedResult || toPiece != Piece.None;
				}
				else
				{
					Piece blockPiece = getPiece(to);
					predictedResult = predictedResult && blockPiece == Piece.None;
					if (dist == 2)
					{
						blockPiece = getPiece(new ChessboardPos(toPos.x, toPos.y + 1).ToString());
						predictedResult = predictedResult && blockPiece == Piece.None;
					}
				}
			}
			return predictedResult;
		}
		if (fromPiece == Piece.BlackRook || fromPiece == Piece.WhiteRook)
		{
			// Exactly one coordinate must match; with considerOther every square strictly between
			// must be empty.
			bool predictedResult = (fromPos.x == toPos.x) ^ (fromPos.y == toPos.y);
			if (considerOther)
			{
				predictedResult = predictedResult && checkRookConsidering(fromPos, toPos);
			}
			return predictedResult;
		}
		// Knights jump, so no path check applies.
		if (fromPiece == Piece.BlackKnight || fromPiece == Piece.WhiteKnight)
		{
			int xDist = Mathf.Abs(toPos.x - fromPos.x);
			int yDist = Mathf.Abs(toPos.y - fromPos.y);
			bool predictedResult = (xDist == 2 && yDist == 1) || (xDist == 1 && yDist == 2);
			if (considerOther)
			{
			}
			return predictedResult;
		}
		if (fromPiece == Piece.BlackBishop || fromPiece == Piece.WhiteBishop)
		{
			int xDist = Mathf.Abs(toPos.x - fromPos.x);
			int yDist = Mathf.Abs(toPos.y - fromPos.y);
			// Diagonal when both distances match; a move to the same cell was already refused, so
			// the distance is at least 1.
			bool predictedResult = xDist == yDist;
			if (considerOther && predictedResult)
			{
				predictedResult = checkBishopConsidering(fromPos, toPos);
			}
			return predictedResult;
		}
		if (fromPiece == Piece.BlackQueen || fromPiece == Piece.WhiteQueen)
		{
			int xDist = Mathf.Abs(toPos.x - fromPos.x);
			int yDist = Mathf.Abs(toPos.y - fromPos.y);
			// A queen move is either a rook line or a diagonal, and blocking is checked with the
			// matching path checker.
			bool isRook = (fromPos.x == toPos.x) ^ (fromPos.y == toPos.y);
			bool isBishop = xDist == yDist;
			bool predictedResult = isRook || isBishop;
			if (considerOther && predictedResult)
			{
				if (isBishop)
				{
					predictedResult = checkBishopConsidering(fromPos, toPos);
				}
				else if (isRook)
				{
					predictedResult = checkRookConsidering(fromPos, toPos);
				}
			}
			return predictedResult;
		}
		// The king moves at most one square in each direction.
		if (fromPiece == Piece.BlackKing || fromPiece == Piece.WhiteKing)
		{
			int xDist = Mathf.Abs(toPos.x - fromPos.x);
			int yDist = Mathf.Abs(toPos.y - fromPos.y);
			bool predictedResult = xDist < 2 && yDist < 2;
			if (considerOther)
			{
			}
			return predictedResult;
		}
		return false;
	}

	/// <summary>
	/// Walks the file or rank between the two cells, skipping both end cells, and fails on the
	/// first occupied cell. For (0,0) to (0,4) it checks (0,1) through (0,3).
	/// </summary>
	bool checkRookConsidering(ChessboardPos fromPos, ChessboardPos toPos)
	{
		bool result = true;
		if (fromPos.x == toPos.x)
		{
			for (int y = Mathf.Min(fromPos.y, toPos.y); y <= Mathf.Max(fromPos.y, toPos.y); ++y)
			{
				ChessboardPos interPos = new ChessboardPos(fromPos.x, y);
				if (interPos == toPos || interPos == fromPos)
				{
					continue;
				}
				if (getPiece(interPos.ToString()) != Piece.None)
				{
					result = false;
					break;
				}
			}
		}
		else if (fromPos.y == toPos.y)
		{
			for (int x = Mathf.Min(fromPos.x, toPos.x); x <= Mathf.Max(fromPos.x, toPos.x); ++x)
			{
				ChessboardPos interPos = new ChessboardPos(x, fromPos.y);
				if (interPos == toPos || interPos == fromPos)
				{
					continue;
				}
				if (getPiece(interPos.ToString()) != Piece.None)
				{
					result = false;
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Steps from fromPos toward toPos one diagonal square at a time and checks only the cells
	/// strictly between. For (1,1) to (4,4) those are (2,2) and (3,3); adjacent cells have nothing
	/// between them and pass.
	/// </summary>
	bool checkBishopConsidering(ChessboardPos fromPos, ChessboardPos toPos)
	{
		bool result = true;
		for (int i = 1; i < Mathf.Abs(toPos.x - fromPos.x); ++i)
		{
			ChessboardPos interPos = new ChessboardPos(fromPos.x + i * (toPos.x - fromPos.x > 0 ? 1 : -1),
			                                           fromPos.y + i * (toPos.y - fromPos.y > 0 ? 1 : -1));
			result = result && getPiece(interPos.ToString()) == Piece.None;
		}
		return result;
	}
}
