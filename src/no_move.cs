/*
 * Move rule that never allows a target and lists no squares in between.
 */
using UnityEngine;
using System.Collections.Generic;

public class no_move : abstract_piece_move
{
    public no_move()
    {
    }

    public override bool isTargetPositionValid(board_2D_position from, board_2D_position to, chess_piece piece)
    {
        return false;
    }

    public override List<board_2D_position> getIntermediatePositions(board_2D_position from, board_2D_position to, chess_piece piece)
    {
        return null;
    }
}
