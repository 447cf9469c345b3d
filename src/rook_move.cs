/*
 * Validates rook moves as lying in the same row or the same column and lists the squares strictly
 * between the endpoints; blocking pieces are not checked here.
 */
using System;
using System.Collections.Generic;

public class rook_move : abstract_piece_move // ладья
{
    public rook_move()
    {

    }

    public override bool isTargetPositionValid(board_2D_position from, board_2D_position to, chess_piece piece)
    {
        // Exactly one coordinate must match, so both the same square and off-axis moves give
        // false.
        return (from.X==to.X) != (from.Y==to.Y);
    }
    public override List<board_2D_position> getIntermediatePositions(board_2D_position from, board_2D_position to, chess_piece piece)
    {
        List<board_2D_position> points = new List<board_2D_position>();
        if (from.X == to.X) // сверху - вниз или снизу - вверх
        {
            // Runs from the smaller coordinate to one below the larger. The start is an endpoint
            // and is filtered out, so (0,3) to (0,7) yields Y 4, 5 and 6.
            for (UInt32 i = Math.Min(from.Y, to.Y); i < Math.Max(from.Y, to.Y); ++i)
            {
                board_2D_position testpoint = new board_2D_position(from.X, i);
                if (testpoint != from && testpoint != to)
                    points.Add(testpoint);
            }
        }
        else if (from.Y == to.Y) // слева - направо или справа - налево
        {
            for (UInt32 i = Math.Min(from.X, to.X); i < Math.Max(from.X, to.X); ++i)
            {
                board_2D_position testpoint = new board_2D_position(i, from.Y);
                if (testpoint != from && testpoint != to)
                    points.Add(testpoint);
            }
        }
        return points;
    }
}
