using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Move rules for a pawn. Forward moves need an empty square, diagonal moves need an enemy piece,
/// and en passant is allowed as an exception.
/// </summary>
public class pawn_move : abstract_piece_move  // пешка
{
    public pawn_move()
    {
    }

    public override bool isTargetPositionValid(board_2D_position from, board_2D_position to, chess_piece piece)
    {
        // White moves towards smaller Y, so row 0 is White's far edge and row 6 is its start row.
        // Black moves towards larger Y from row 1.
        int direction = (piece.color == chess_piece.Colors.White) ? -1 : 1;

        // просто ход на одну клетку вперед
        if (from.Y + direction == to.Y && from.X == to.X)
        {
            return isPlaceClear(to);
        }
        // ход пешки на 2 клетки вперед только со стартового положения
        int y = piece.color == chess_piece.Colors.White ? 6 : 1;
        // The two-square push is only allowed from the start row. This method does not check the
        // square in between; getIntermediatePositions returns it so the caller can check it.
        if (from.Y == y && from.Y + direction * 2 == to.Y && from.X == to.X)
        {
            return isPlaceClear(to);
        }

        // попытка выбить вражескую пешку en passant
        GameObject enemypawn = checkEnPassantMove(this.boardService, from, to);
        if (enemypawn != null)
        {
            return true;
        }

        // атака вражеской фигуры вправо
        if (from.Y + direction == to.Y && from.X + 1 == to.X)
        {
            return isPlaceContainsEnemy(to, piece.color);
        }
        // атака вражеской фигуры влево
        if (from.Y + direction == to.Y && from.X - 1 == to.X)
        {
            return isPlaceContainsEnemy(to, piece.color);
        }
        return false;
    }

    public override List<board_2D_position> getIntermediatePositions(board_2D_position from, board_2D_position to, chess_piece piece)
    {
        // This repeats the two-square shape test without the start-row check. Any other pawn move
        // has no squares in between and returns null, not an empty list.
        int direction = piece.color == chess_piece.Colors.White ? -1 : 1;
        // ход пешки на 2 клетки вперед только со стартового положения
        if (from.Y + direction * 2 == to.Y && from.X == to.X)
        {
            return new List<board_2D_position> {
                    new board_2D_position(from.X, (UInt32)(from.Y + direction))
                };
        }
        return null;
    }

    // проверяет: имеется ли в данном месте вражеская фигура
    private bool isPlaceContainsEnemy(board_2D_position position, chess_piece.Colors ownColor)
    {
        chess_piece targetPiece = this.boardService.GetChessPieceAt(position);
        if (targetPiece == null || targetPiece.color == ownColor)
        {
            return false;
        }
        return true;
    }

    // проверяет: свободна ли данная клетка
    private bool isPlaceClear(board_2D_position position)
    {
        chess_piece targetPiece = this.boardService.GetChessPieceAt(position);
        return (targetPiece == null);
    }

    /// <summary>
    /// Returns the enemy pawn that can be taken en passant from 'from' to 'to', or null. The board
    /// is not changed here.
    /// </summary>
    public static GameObject checkEnPassantMove(board_2D_service configuration, board_2D_position from, board_2D_position to)
    {
        MoveInformation lastMove = configuration.GetLastMoveInformation();
        GameObject piece = configuration.GetBoardObjectAt(from);

        // проверяем: совершался ли прежде хоть один ход и это был ход пешки
        // также проверяем: тот ли ход пешкой совершается, что и последний совершенный -
        // нельзя схватить пешку en passant, если она не ходила
        if (lastMove == null ||
            lastMove.piece == null ||
            lastMove.piece.GetComponent<chess_piece>().type != chess_piece.Types.Pawn ||
            piece == null ||
            lastMove.piece.GetComponent<chess_piece>().color ==
            piece.GetComponent<chess_piece>().color)
        {
            return null;
        }

        // проверяем: вызывается ли функция для пешки
        // если нет - это не наше дело
        if (piece == null || piece.GetComponent<chess_piece>().type != chess_piece.Types.Pawn)
        {
            return null;
        }
        // проверить: был ли последний ход состоял из двух клеток вверх или вниз
        // при этом передвигалась пешка (проверено выше)
        if (absOfDifference(lastMove.from.X, lastMove.to.X) != 0 ||
           absOfDifference(lastMove.from.Y, lastMove.to.Y) != 2)
        {
            return null;
        }

        // объявить: направление движения пешки
        int direction = piece.GetComponent<chess_piece>().color ==
                        chess_piece.Colors.White ? -1 : 1;

        // проверить: является ли ход вызванный боем en passant
        if (absOfDifference(to.X, from.X) == 1 &&
            from.Y + direction == to.Y &&
            absOfDifference(to.X, lastMove.to.X) == 0)
        {
            // The target row is 5 for Black and 2 for White. These are the squares a two-square
            // push passes over from rows 6 and 1.
            if (direction > 0 ? to.Y == 5 : to.Y == 2)
                return lastMove.piece;
        }

        return null;
    }

    /// <summary>
    /// This subtracts the smaller from the larger so the uint subtraction cannot wrap around.
    /// </summary>
    private static int absOfDifference(uint a, uint b)
    {
        return (int)(a > b ? a - b : b - a);
    }

    // проверить: находится ли пешка в начальной позиции - это своего рода ее флаг "hasMoved"
    public static bool IsStartPosition(string position, chess_piece.Colors color)
    {
        return IsStartPosition(new board_2D_position(position), color);
    }

    public static bool IsStartPosition(board_2D_position position, chess_piece.Colors color)
    {
        // This only compares the row. A pawn that has moved away and come back cannot be told
        // apart, but pawns never move backward.
        uint row = (uint)(color == chess_piece.Colors.White ? 6 : 1);
        return (position.Y == row);
    }
}
