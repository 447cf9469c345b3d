/*
 * Knight move rule: accepts only L-shaped targets and lists no squares in between.
 */
using UnityEngine;
using System.Collections.Generic;

public class knight_move : abstract_piece_move
{
    public knight_move()
    {
    }

    /// <summary>
    /// Accepts a 2-by-1 or 1-by-2 offset in either direction; e.g. from (1,0) to (2,2) gives deltas
    /// 1 and 2 and passes.
    /// </summary>
    public override bool isTargetPositionValid(board_2D_position from, board_2D_position to, chess_piece piece)
    {
        int deltaX = Mathf.Abs((int)(from.X - to.X));
        int deltaY = Mathf.Abs((int)(from.Y - to.Y));
        bool res = (deltaX == 2 && deltaY == 1) || (deltaX == 1 && deltaY == 2);
        return res;
    }

    /// <summary>
    /// Returns null rather than an empty list, since the move jumps over nothing.
    /// </summary>
    public override List<board_2D_position> getIntermediatePositions(board_2D_position from, board_2D_position to, chess_piece piece)
    {
        return null;
    }
}
