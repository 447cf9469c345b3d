/*
 * Checks whether the game is over. If so, it marks the decision final with no moves and names the
 * winner; otherwise it returns the decision untouched. The tests run in a fixed order and the
 * first match decides: a pawn on a square whose name contains 8, no pawns, no queen, then every
 * pawn unable to move.
 */
using System.Collections.Generic;
using System.Linq;

public class queen_check_pawns_win : AbstractAnalyzer
{
    public override ChessMoveDecision decide(board_2D_service configuration, bool whiteSide, chess_move_validator validator, ChessMoveDecision previousDecision)
    {
        // result is the incoming decision itself, so the outcome fields are written straight onto
        // it.
        ChessMoveDecision result = previousDecision;

        List<chess_piece> pieces = configurationPieces(configuration);

        IEnumerable<chess_piece> pawns = pieces.Where(p => p.type == chess_piece.Types.Pawn);
        foreach (chess_piece pawn in pawns)
        {
            board_2D_position pos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(pawn.gameObject));
            // Matches any square name containing 8, such as e8. Because this runs first, it
            // decides the game even when later tests would also hold.
            if (pos.PosInChessNotation.Contains("8"))
            {
                result.isFinal = true;
                result.noMoves = true;
                result.gameState = ChessMoveDecision.GameState.MATE_TO_BLACK;
                return result;
            }
        }
        // With no pawns left, white wins. This test comes before the queen test, so a board with
        // neither piece also ends this way.
        if (!pieces.Where(p => p.type == chess_piece.Types.Pawn).Any())
        {
            result.noMoves = true;
            result.isFinal = true;
            result.gameState = ChessMoveDecision.GameState.MATE_TO_WHITE;
            return result;
        }
        // With the queen gone the pawns win.
        if (!pieces.Where(p => p.type == chess_piece.Types.Queen).Any())
        {
            result.noMoves = true;
            result.isFinal = true;
            result.gameState = ChessMoveDecision.GameState.MATE_TO_BLACK;
            return result;
        }

        // Move counts are computed lazily, so All stops at the first pawn that can move.
        IEnumerable<int> possMoves = pieces
            .Where(piece => piece.type == chess_piece.Types.Pawn)
            .Select(piece => piecePossibleMoves(new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(piece.gameObject)), validator).Count);
        // Reached only with at least one pawn, so All is never true just because the list is
        // empty.
        if (possMoves.All(x => x == 0))
        {
            result.noMoves = true;
            result.isFinal = true;
            result.gameState = ChessMoveDecision.GameState.MATE_TO_WHITE;
            return result;
        }

        return result;
    }
}
