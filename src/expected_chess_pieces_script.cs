/*
 * Checks pieces released with the mouse against a list of expected placements, each a square in
 * chess notation with a piece type and color. On a release it finds the first piece and first
 * unlocked square under the pointer, and when that square's record matches the piece's type and
 * color it puts the piece there, fixes it, removes the record and raises TrySucceeded. Otherwise
 * it raises TryFailed with a cause. Records can be added at runtime and are read through the
 * lookup methods.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class expected_chess_pieces_script : MonoBehaviour
{
    [SerializeField]
    private board_2D_objects_service boardObjectsService;
    [SerializeField]
    private List<ExpectedChessPiece> expectedChessPieces;
    [SerializeField]
    private GameObject parentGameObjectForChessPieces;

    /// <summary>
    /// Initialized with empty handlers so they can be raised without a null check.
    /// </summary>
    public event System.EventHandler<FailTryEventArgs> TryFailed = (s, e) => { };
    public event System.EventHandler TrySucceeded = (s, e) => { };

    /// <summary>
    /// NotEmptySquare: no unlocked square under the pointer. UnexpectedSquare: no record for that
    /// square. WrongPiece: no record matches the piece at all. WrongSquare: the piece matches a
    /// record for another square.
    /// </summary>
    public enum FailCause
    {
        NotEmptySquare,
        UnexpectedSquare,
        WrongPiece,
        WrongSquare
    };

    public class TryEventArgs : System.EventArgs
    {
        public TryEventArgs(chess_piece piece, board_2D_position position)
        {
            Piece = piece;
            Position = position;
        }
        public chess_piece Piece { get; private set; }
        public board_2D_position Position { get; private set; }
    };

    public class FailTryEventArgs : TryEventArgs
    {
        public FailTryEventArgs(chess_piece piece, board_2D_position position, FailCause cause)
            : base(piece, position)
        {
            Cause = cause;
        }

        public FailCause Cause { get; private set; }
    };

    /// <summary>
    /// Leaves the list unchanged, with a console message, when either list is null; duplicates are
    /// appended as given.
    /// </summary>
    public void AddExpectedChessPieces(List<ExpectedChessPiece> expectedChessPieces)
    {
        if (this.expectedChessPieces == null)
        {
            print("Отсутствует коллекция записей с информацией по ожидаемым на доске фигурам!");
            return;
        }

        if (expectedChessPieces == null)
        {
            print("Отсутствует коллекция записей с информацией по ожидаемым на доске фигурам, полученная в качестве параметра!");
            return;
        }

        this.expectedChessPieces.AddRange(expectedChessPieces);
    }

    public void AddExpectedChessPiece(ExpectedChessPiece expectedChessPiece)
    {
        if (expectedChessPieces == null)
        {
            print("Отсутствует коллекция записей с информацией по ожидаемым на доске фигурам!");
            return;
        }
        expectedChessPieces.Add(expectedChessPiece);
    }

    /// <summary>
    /// Returns false, not an error, when the list is missing.
    /// </summary>
    public bool IsAnySquareExpectingChessPiece()
    {
        if (expectedChessPieces == null)
        {
            print("Отсутствует коллекция записей с информацией по ожидаемым на доске фигурам!");
            return false;
        }
        return expectedChessPieces.Count > 0 ;
    }

    /// <summary>
    /// Rejects malformed notation before searching; a linear scan by exact string equality.
    /// </summary>
    public bool IsSquareExpectingChessPiece(string position)
    {
        if (expectedChessPieces == null)
        {
            print("Отсутствует коллекция записей с информацией по ожидаемым на доске фигурам!");
            return false;
        }

        if (!BoardCoordinatesConverter.ValidatePositionInChessNotation(position))
        {
            print("Позиция квадрата доски задана некорректно!");
            return false;
        }

        foreach (ExpectedChessPiece expectedChessPiece in expectedChessPieces)
        {
            if (expectedChessPiece.position == position)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Runs only on the frame the left button is released and only while records remain.
    /// </summary>
    private void Update()
    {
        if (expectedChessPieces!=null && expectedChessPieces.Count > 0 && Input.GetMouseButtonUp(0))
        {
            List<GameObject> objectsUnderPointer = new List<GameObject>();
            Collider2D[] colliders = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition));
            foreach (Collider2D collider in colliders)
            {
                objectsUnderPointer.Add(collider.gameObject);
            }

            // Only the first entry of each filtered list is used when several overlap under the
            // pointer.
            List<GameObject> squaresUnderPointer = GameObjectsFilters.ExtractUnlockedSquares(objectsUnderPointer);
            List<GameObject> chessPiecesUnderPointer = GameObjectsFilters.ExtractDraggableChessPieces(objectsUnderPointer);           
            if (chessPiecesUnderPointer.Count < 1)
            {
                return;
            }

            GameObject chessPieceGameObject = chessPiecesUnderPointer[0];            
            // A piece released with no unlocked square under it fails with a null position in the
            // event arguments.
            if (squaresUnderPointer.Count < 1)
            {
                DispatchTryFailedEvent(chessPieceGameObject, null, FailCause.NotEmptySquare);
                return;
            }

            board_2D_square squareScript = squaresUnderPointer[0].GetComponent<board_2D_square>();
            ExpectedChessPiece expectedChessPiece;
            // The square is checked first so a record is only fetched when one exists for this
            // position.
            if (IsSquareExpectingChessPiece(squareScript.position))
            {
                expectedChessPiece = GetExpectedChessPieceByPosition(squareScript.position);
            }
            else
            {
                DispatchTryFailedEvent(chessPieceGameObject, squareScript, FailCause.UnexpectedSquare);
                return;
            }

            chess_piece chessPieceScript = chessPieceGameObject.GetComponent<chess_piece>();
            // For a record at e4 expecting a white knight, a white knight on e4 succeeds; a black
            // bishop on e4 fails as WrongSquare if some other record expects a black bishop,
            // otherwise as WrongPiece.
            if (isPiecesMatch(expectedChessPiece, chessPieceScript))
            {
                // The piece is moved onto the record's square, then fixed, then the record is
                // removed so the same square cannot be filled twice.
                boardObjectsService.AddGameObjectOnSquare(chessPieceScript.gameObject, expectedChessPiece.position, parentGameObjectForChessPieces);
                GameObjectService.FixObject(chessPieceScript.gameObject);
                expectedChessPieces.Remove(expectedChessPiece);
                // The sender is the piece's GameObject and the event arguments are null.
                TrySucceeded(chessPieceGameObject, null);
            }
            else
            {
                FailCause cause;
                // Searches the remaining records, including the one for this square, which already
                // failed to match.
                if (expectedChessPieces.Any(p => isPiecesMatch(p, chessPieceScript)))
                {
                    cause = FailCause.WrongSquare;
                }
                else
                {
                    cause = FailCause.WrongPiece;
                }
                DispatchTryFailedEvent(chessPieceGameObject, squareScript, cause);
            }
        }
    }

    /// <summary>
    /// Matches on type and color only; position is compared elsewhere.
    /// </summary>
    private bool isPiecesMatch(ExpectedChessPiece expected, chess_piece piece)
    {
        return expected.type == piece.type && expected.color == piece.color;
    }

    /// <summary>
    /// The event sender is the piece's GameObject and the arguments carry its chess_piece
    /// component.
    /// </summary>
    private void DispatchTryFailedEvent(GameObject piece, board_2D_square squareScript, FailCause failCause)
    {
        chess_piece chessPieceScript = piece.GetComponent<chess_piece>();
        FailTryEventArgs args = new FailTryEventArgs(chessPieceScript,
            squareScript == null ? null : new board_2D_position(squareScript.position),
            failCause);
        TryFailed(piece, args);
    }

    /// <summary>
    /// Returns the first record at the given position, or null when the list is missing, the
    /// notation is malformed or nothing matches.
    /// </summary>
    private ExpectedChessPiece GetExpectedChessPieceByPosition(string position)
    {
        if (expectedChessPieces == null)
        {
            print("Отсутствует коллекция записей с информацией по ожидаемым на доске фигурам!");
            return null;
        }

        if (!BoardCoordinatesConverter.ValidatePositionInChessNotation(position))
        {
            print("Позиция квадрата доски задана некорректно!");
            return null;
        }

        foreach (ExpectedChessPiece expectedChessPiece in expectedChessPieces)
        {
            if (expectedChessPiece.position == position)
            {
               return expectedChessPiece;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the live list itself, so changes by the caller affect the checks in Update.
    /// </summary>
    public List<ExpectedChessPiece> GetExpectedPieces()
    {
        return expectedChessPieces;
    }
}
