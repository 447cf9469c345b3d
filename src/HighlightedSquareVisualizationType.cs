/*
 * Shows selection by placing a highlight prefab on the board square under the chosen piece, and
 * removes it again on disable. Enabling converts the piece's GameObject to its square in chess
 * notation through boardService, then hands that square, the prefab and the parent object to the
 * piece. Disabling asks the piece to remove its highlight.
 */
using UnityEngine;

public class HighlightedSquareVisualizationType : MonoBehaviour, IVisualizationTypeOfChessPiecesSelection
{
    [SerializeField]
    private board_2D_service boardService;
    [SerializeField]
    private GameObject highlightedSquarePrefabForSelectedChessPiece;
    [SerializeField]
    private GameObject parentGameObjectForCreatedHighlightOfSelectedChessPiece;

    /// <summary>
    /// Looks the square up from the piece's current board position, so the highlight lands wherever
    /// the piece stands at the time of the call.
    /// </summary>
    public void EnableVisualization(chess_piece selectedChessPieceScript)
    {
        ValidateScriptSettings(selectedChessPieceScript);
        selectedChessPieceScript.AddHighlightedSquareUnderSelectedChessPiece(boardService.GetSquareByPositionInChessNotation
            (boardService.GetBoardObjectPositionInChessNotation(selectedChessPieceScript.gameObject)),
            highlightedSquarePrefabForSelectedChessPiece, parentGameObjectForCreatedHighlightOfSelectedChessPiece);
    }

    /// <summary>
    /// Only the piece is checked here, so removal still works when the board service or prefab are
    /// not assigned.
    /// </summary>
    public void DisableVisualization(chess_piece selectedChessPieceScript)
    {
        if (selectedChessPieceScript == null)
        {
            throw new UnityException("Отсутствует ссылка на скрипт chess_piece игрового объекта выбранной для совершения хода фигуры!");
        }
        selectedChessPieceScript.RemoveHighlightedSquareUnderSelectedChessPiece();
    }

    /// <summary>
    /// Throws on the first missing reference, in this order: piece, board service, prefab; the
    /// parent object is passed on unchecked.
    /// </summary>
    private void ValidateScriptSettings(chess_piece selectedChessPieceScript)
    {
        if (selectedChessPieceScript == null)
        {
            throw new UnityException("Отсутствует ссылка на скрипт chess_piece игрового объекта выбранной для совершения хода фигуры!");
        }
        if (boardService == null)
        {
            throw new UnityException("Отсутствует ссылка на скрипт, управляющий 2D игровой доской!");
        }
        if (highlightedSquarePrefabForSelectedChessPiece == null)
        {
            throw new UnityException("Отсутствует prefab для подсветки клетки доски под выбранной шахматной фигурой!");
        }
    }
}
