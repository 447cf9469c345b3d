/*
 * Decides whether the game is over for the side to move. If play can go on, it returns
 * previousDecision, already marked non-final; otherwise it returns a new final decision flagged
 * noMoves. Fewer than two kings ends the game, and a movable own pawn continues it. If neither
 * side has pawns the game ends; otherwise the own king's mobility decides.
 */
using System.Linq;

public class soccer_endgame : AbstractAnalyzer
{
    public override ChessMoveDecision decide(board_2D_service configuration, bool whiteSide, chess_move_validator validator, ChessMoveDecision previousDecision)
    {

        // previousDecision is modified even when the new final decision is returned instead.
        previousDecision.isFinal = false;
        previousDecision.noMoves = false;

        var decision = new ChessMoveDecision();

        decision.isFinal = true;
        decision.noMoves = true;

        var kings = configurationPieces(configuration).Where(piece => piece.type == chess_piece.Types.King);

        if (kings.Count() < 2)
        {
            if(kings.Count() == 1)
            {
                // A lone white king gives MATE_TO_BLACK and a lone black king gives MATE_TO_WHITE;
                // with no kings, gameState is left unset.
                decision.gameState = kings.First().color == chess_piece.Colors.White ? 
                                ChessMoveDecision.GameState.MATE_TO_BLACK :
                                ChessMoveDecision.GameState.MATE_TO_WHITE;
            }

            return decision;
        }

        var agentPawns = configurationPieces(configuration).Where(piece => piece.type == chess_piece.Types.Pawn &&
                piece.color == (whiteSide ? chess_piece.Colors.White : chess_piece.Colors.Black));

        var enemyPawns = configurationPieces(configuration).Where(piece => piece.type == chess_piece.Types.Pawn &&
                piece.color == (whiteSide ? chess_piece.Colors.Black : chess_piece.Colors.White));

        foreach (chess_piece pawn in agentPawns)
        {
            var position = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(pawn.gameObject));

            if (piecePossibleMoves(position, validator).Any())
            {
                return previousDecision;
            }
        }

        // King's turn
        var kingPiece = configurationPieces(configuration).FirstOrDefault(piece => piece.type == chess_piece.Types.King &&
                piece.color == (whiteSide ? chess_piece.Colors.White : chess_piece.Colors.Black));
        var kingPosition = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(kingPiece.gameObject));

        // Reached only after no own pawn could move, so any own pawns present are all blocked
        // here.
        if (agentPawns.Count() == 0 && enemyPawns.Count() == 0)
        {
            return decision;
        }

        if (piecePossibleMoves(kingPosition, validator).Any())
        {
            return previousDecision;
        }

        return decision;
    }
}
