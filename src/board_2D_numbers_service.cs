/*
 * Applies number operations to the chess_piece_with_number components of objects on a 2D board. It
 * looks the objects up through boardService at one position, along a diagonal given in chess
 * notation, or across the whole board. Operations on several pieces go through
 * applyActionToPieces, which skips objects without the component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class board_2D_numbers_service : MonoBehaviour
{
    public board_2D_service boardService;

    public void setNumber(board_2D_position position, int number)
    {
        getPieceWithNumber(position).changeNumber(number);
    }

    public void highlightNumber(board_2D_position position)
    {
        getPieceWithNumber(position).highlightNumber();
    }

    public void highlightNumbersOnDiagonal(board_2D_position start, board_2D_position end)
    {
        var pieces = boardService.GetBoardObjectsInDiagonalByPositionsInChessNotation(start.PosInChessNotation,
            end.PosInChessNotation);
        applyActionToPieces(pieces, (p) => p.highlightNumber());
    }

    public void removeHighlight(board_2D_position position)
    {
        getPieceWithNumber(position).removeHighlight();
    }

    public void removeHighlights()
    {
        var pieces = boardService.GetBoardObjectsAsList();
        applyActionToPieces(pieces, (p) => p.removeHighlight());
    }

    private void applyActionToPieces(List<GameObject> pieces, Action<chess_piece_with_number> action)
    {
        foreach (var piece in pieces)
        {
            var chessPiece = piece.GetComponent<chess_piece_with_number>();
            if (chessPiece != null)
            {
                action(chessPiece);
            }
        }
    }

    /// <summary>
    /// There is no null check here, so the position must hold a board object that carries
    /// chess_piece_with_number; the single-position methods depend on that.
    /// </summary>
    private chess_piece_with_number getPieceWithNumber(board_2D_position position)
    {
        GameObject objectOnBoard = boardService.GetBoardObjectAt(position);
        chess_piece_with_number pieceWithNumber = objectOnBoard.GetComponent<chess_piece_with_number>();
        return pieceWithNumber;
    }
}
