/*
 * Handles click-to-select and click-to-move for board pieces. Each left click, while no piece is
 * animating, either selects a piece of the allowed color, reselects another one, or treats the
 * click as a move target for the current selection. A target is accepted when there is no
 * validator, or when the validator allows it and a trial move does not leave the mover's king in
 * check. Selection is shown through the listed visualization scripts, which are enabled on select,
 * disabled on deselect, and hidden during a move when the selection is kept. Rejected selections,
 * moves and off-board clicks are reported through events.
 */
using System.Collections.Generic;
using UnityEngine;

public class move_pieces_service : MonoBehaviour
{
    [SerializeField]
    private board_2D_service boardService;
    [SerializeField]
    private board_2D_objects_service boardObjectsService;
    [SerializeField]
    private chess_move_validator moveValidator;

    /// <summary>
    /// Unknown lets either color be selected; any other value restricts selection to that color.
    /// </summary>
    public chess_piece.Colors pieceColorToMove;
    public bool firstChessPieceShouldBeSelectedOnStart;
    public bool chessPiecesShouldKeepSelection;
    /// <summary>
    /// Held as MonoBehaviour entries; each is checked for the visualization interface when used and
    /// skipped if it lacks it.
    /// </summary>
    public List<MonoBehaviour> visualizationsOfChessPiecesSelectionScripts = new List<MonoBehaviour>();

    /// <summary>
    /// The single current selection; null means nothing is selected.
    /// </summary>
    chess_piece selectedChessPieceScript;

    /// <summary>
    /// All events start with empty handlers so they can be raised without a null check.
    /// </summary>
    public event System.EventHandler<MoveEventArgs> InvalidMoveAttempt = (s, e) => { };
    public event System.EventHandler InvalidSelectAttempt = (s, e) => { };

    public class MoveEventArgs : System.EventArgs
    {
        public enum RejectReason
        {
            /// <summary>
            /// NONE is the default for an accepted or unspecified move.
            /// </summary>
            NONE,
            INVALID,
            IN_CHECK
        }

        public MoveEventArgs(chess_piece piece, board_2D_position from, board_2D_position to, RejectReason reasonRejected = RejectReason.NONE)
        {
            Piece = piece;
            From = from;
            To = to;
            ReasonRejected = reasonRejected;
        }

        public chess_piece Piece { get; private set; }
        public board_2D_position From { get; private set; }
        public board_2D_position To { get; private set; }
        public RejectReason ReasonRejected { get; private set; }
    };

    public delegate void MoveOutsideDelegate(board_2D_position from ,Vector3 to);
    public event MoveOutsideDelegate MoveOutsideBoardAttempt = (s, e) => { };


    void Start()
    {
        if(firstChessPieceShouldBeSelectedOnStart)
        {
            SelectFirstChessPieceOnBoardThatPlayerCanMove(pieceColorToMove);
        }
    }

    void Update()
    {
        // Clicks are ignored while the board objects service reports a piece still moving, so a
        // move cannot start mid-animation.
        if (Input.GetMouseButtonDown(0) && !boardObjectsService.IsChessPieceMoving())
        {
            board_2D_position clickedSquarePosition = boardService.GetPositionUnderMouse();

            // A null position means the click missed the board.
            if (clickedSquarePosition == null) //недоска
            {
                if (IsAnyChessPieceSeleceted())
                {
                    // Reports the selected piece's square and the click point in world space.
                    MoveOutsideBoardAttempt(
                        new board_2D_position(boardService.GetBoardObjectPositionInChessNotation(selectedChessPieceScript.gameObject)),
                        Camera.main.ScreenToWorldPoint(Input.mousePosition));
                    if (!chessPiecesShouldKeepSelection)
                    {
                        DeselectChessPiece();
                    }
                }
                return;
            }

            chess_piece clickedChessPiece = boardService.GetChessPieceAt(clickedSquarePosition);
            //нет выбранной ранее фигуры
            if (!IsAnyChessPieceSeleceted())
            {
                //кликнули по квадрату с фигурой - выбрали фигуру
                if (clickedChessPiece != null)
                {
                    if (clickedChessPiece.canBeSelected && HasChessPieceNecessaryColorForSelection(clickedChessPiece))
                    {
                        SelectChessPiece(clickedChessPiece);
                    }
                    else
                    {
                        InvalidSelectAttempt(clickedChessPiece.gameObject, null);
                    }
                }
                //иначе - ничего не делаем     
            }
            //до этого уже выбрали фигуру
            else
            {
                board_2D_position movingChessPieceSquarePosition = new board_2D_position (boardService.GetBoardObjectPositionInChessNotation(selectedChessPieceScript.gameObject));
                // Clicking the selected piece's own square does nothing and keeps the selection.
                if (movingChessPieceSquarePosition == clickedSquarePosition)
                {
                    return;
                }
                //кликнули по другой фигуре - смена выбора
                if (clickedChessPiece != null && HasChessPieceNecessaryColorForSelection(clickedChessPiece))
                {
                    if(clickedChessPiece.canBeSelected)
                    {
                        SelectChessPiece(clickedChessPiece);
                        return;
                    }
                    else
                    {
                        InvalidSelectAttempt(clickedChessPiece.gameObject, null);
                    }
                }

                // Computed before validation, so a move that is both invalid and leaves the king
                // in check is reported as IN_CHECK.
                bool inCheck = ConfigurationPiecesInCheckAfterMove(movingChessPieceSquarePosition, clickedSquarePosition);
                // With no validator assigned every target is accepted.
                if (moveValidator == null || (moveValidator.isValid(movingChessPieceSquarePosition, clickedSquarePosition) && !inCheck))
                {
                    if (chessPiecesShouldKeepSelection)
                    {
                        // With kept selection the visuals are hidden during the move and restored
                        // by OnMoveCompleted, so a highlight does not stay on the old square.
                        ChangeVisualizationStateOfSelectedChessPiece(true, selectedChessPieceScript);
                        boardObjectsService.MoveCompleted += OnMoveCompleted;
                    }
                    else
                    {
                        DeselectChessPiece();
                    }

                    boardObjectsService.MoveObjectFromSquareToSquare(movingChessPieceSquarePosition.PosInChessNotation, clickedSquarePosition.PosInChessNotation);
                }
                else
                {
                    // Saved first because DeselectChessPiece clears the field the event needs.
                    chess_piece pieceScript = selectedChessPieceScript;
                    if (!chessPiecesShouldKeepSelection)
                    {
                        DeselectChessPiece();
                    }

                    InvalidMoveAttempt(this, new MoveEventArgs(pieceScript, movingChessPieceSquarePosition, clickedSquarePosition, inCheck ? MoveEventArgs.RejectReason.IN_CHECK : MoveEventArgs.RejectReason.INVALID));
                }
            }
        }
    }

    /// <summary>
    /// Plays the move on the board, asks whether the selected piece's king is in check, then takes
    /// it back, so the board is unchanged afterwards; with no selection it returns false.
    /// </summary>
    private bool ConfigurationPiecesInCheckAfterMove(board_2D_position from, board_2D_position to)
    {
        if (!IsAnyChessPieceSeleceted())
        {
            return false;
        }

        boardService.MakeMove(from, to);
        bool inCheck = check_in_check.kingInCheck(boardService, PieceColorExtensions.IsWhite(selectedChessPieceScript.color), moveValidator);
        boardService.TakeBack();
        return inCheck;
    }

    /// <summary>
    /// A null piece is rejected with a console message.
    /// </summary>
    private bool HasChessPieceNecessaryColorForSelection(chess_piece chessPieceScript)
    {
        if (chessPieceScript == null)
        {
            print("Скрипт chess_piece, полученный в качестве параметра равен null!");
            return false;
        }

        if (pieceColorToMove == chess_piece.Colors.Unknown)
        {
            return true;
        }
        return chessPieceScript.color == pieceColorToMove;
    }

    private bool IsAnyChessPieceSeleceted()
    {
        return selectedChessPieceScript != null;
    }

    /// <summary>
    /// Deselects first so the previous piece's visuals are removed; a null argument leaves nothing
    /// selected.
    /// </summary>
    public void SelectChessPiece(chess_piece chessPieceScript)
    {
        DeselectChessPiece();
        if (chessPieceScript == null)
        {
            print("Скрипт chess_piece шахматной фигуры, которая должна быть выбрана, равен null!");
            return;
        }
        selectedChessPieceScript = chessPieceScript;
        ChangeVisualizationStateOfSelectedChessPiece(false, selectedChessPieceScript);
    }

    /// <summary>
    /// Visuals are disabled before the field is cleared, since the visualization call needs the
    /// piece.
    /// </summary>
    public void DeselectChessPiece()
    {
        if (selectedChessPieceScript != null)
        {
            ChangeVisualizationStateOfSelectedChessPiece(true, selectedChessPieceScript);
            selectedChessPieceScript = null;
        }
    }

    /// <summary>
    /// Applies the change to each listed script in list order; a null piece prints a message and
    /// changes nothing.
    /// </summary>
    private void ChangeVisualizationStateOfSelectedChessPiece(bool visualizationShouldBeRemoved, chess_piece selectedChessPieceScript)
    {
        if (selectedChessPieceScript == null)
        {
            print("Отсутствует скрипт chess_piece игрового объекта выбранной для совершения хода фигуры! Визуализации изменены не будут");
            return;
        }

        foreach (MonoBehaviour visualizationScript in visualizationsOfChessPiecesSelectionScripts)
        {
            if (!(visualizationScript is IVisualizationTypeOfChessPiecesSelection))
            {
                print("Скрипт визуализации выбора шахматных фигур не реализует интерфейс IVisualizationTypeOfChessPiecesSelection! Визуализация изменена не будет");
                continue;
            }

            IVisualizationTypeOfChessPiecesSelection scriptWithVisualisationLogic = visualizationScript as IVisualizationTypeOfChessPiecesSelection;
            if (visualizationShouldBeRemoved)
            {
                scriptWithVisualisationLogic.DisableVisualization(selectedChessPieceScript);
            }
            else
            {
                scriptWithVisualisationLogic.EnableVisualization(selectedChessPieceScript);
            }
        }
    }

    /// <summary>
    /// Takes the first selectable piece in the order GetBoardObjectsAsList returns, filtered by
    /// color unless Unknown; selects nothing when none qualify.
    /// </summary>
    private void SelectFirstChessPieceOnBoardThatPlayerCanMove(chess_piece.Colors color = chess_piece.Colors.Unknown)
    {
        List<GameObject> chessPiecesSelectableOnBoardList = GameObjectsFilters.ExtractChessPiecesThatCanBeSelected(boardService.GetBoardObjectsAsList());

        if (color != chess_piece.Colors.Unknown)
        {
            chessPiecesSelectableOnBoardList = GameObjectsFilters.FetchChessPiecesByColor(chessPiecesSelectableOnBoardList, color);
        }
        if (chessPiecesSelectableOnBoardList.Count > 0)
        {
            SelectChessPiece(chessPiecesSelectableOnBoardList[0].GetComponent<chess_piece>());
        }
    }

    /// <summary>
    /// Unsubscribes first so the handler runs once per move, then shows the visuals again on the
    /// still-selected piece.
    /// </summary>
    private void OnMoveCompleted(object sender, board_2D_objects_service.MoveEventArgs e)
    {
        boardObjectsService.MoveCompleted -= OnMoveCompleted;
        ChangeVisualizationStateOfSelectedChessPiece(false, selectedChessPieceScript);
    }

    /// <summary>
    /// Deselecting here removes selection visuals when the component is turned off.
    /// </summary>
    void OnDisable()
    {
        DeselectChessPiece();
    }
}
