/// <summary>
/// Moves one square to an adjoining one, valid only if a trial move on boardService, checked
/// through check_in_check with MoveValidator, leaves the piece's own king out of check; TakeBack
/// restores the board. boardService and MoveValidator must be set first.
/// </summary>
public class king_move : abstract_piece_move
{
    public chess_move_validator MoveValidator { get; set; }

    public king_move()
    {

    }

    public override bool isTargetPositionValid(board_2D_position from, board_2D_position to, chess_piece piece)
    {
        bool isAdjoining = BoardCoordinatesService.IsAdjoining(from, to);
        if(isAdjoining)
        {
            boardService.MakeMove(from, to);
            bool inCheck = check_in_check.kingInCheck(boardService, piece.color.IsWhite(), MoveValidator);
            boardService.TakeBack();
            return !inCheck;
        }

        return false;
    }

    public override System.Collections.Generic.List<board_2D_position> getIntermediatePositions(board_2D_position from, board_2D_position to, chess_piece piece)
    {
        return null;
    }
}
