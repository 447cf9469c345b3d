/*
 * Base for per-piece move rules: subclasses decide whether a target square is reachable and list
 * the squares passed over.
 */
using System.Collections.Generic;

public abstract class abstract_piece_move
{
    public board_2D_service boardService;

    public abstract bool isTargetPositionValid(board_2D_position from, board_2D_position to, chess_piece piece);
    public abstract List<board_2D_position> getIntermediatePositions(board_2D_position from, board_2D_position to, chess_piece piece);
}
