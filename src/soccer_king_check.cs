/*
 * Handles the side's king when enemy pieces threaten it. First it looks for an enemy that the king
 * may capture and that can itself move onto the king's square, and returns the first such capture
 * that leaves the king out of check. Failing that, if some enemy can move onto the king's square,
 * it returns the first king move that leaves the king out of check. Otherwise, or if there is no
 * king, the decision stays non-final.
 */
using System.Collections.Generic;
using System.Linq;

public class soccer_king_check : AbstractAnalyzer
{
    public override ChessMoveDecision decide(board_2D_service configuration, bool whiteSide, chess_move_validator validator, ChessMoveDecision previousDecision)
    {
        var decision = new ChessMoveDecision();

        decision.isFinal = false;
        decision.noMoves = false;

        var pieces = configurationPieces(configuration);
        var king = pieces.FirstOrDefault(piece => piece.type == chess_piece.Types.King && 
            piece.color == (whiteSide ? chess_piece.Colors.White : chess_piece.Colors.Black));

        if (king == null) return decision;

        var kingPosition = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(king.gameObject));
        var enemyPieces = pieces.Where( piece => piece.color == (whiteSide ? 
                                    chess_piece.Colors.Black : 
                                    chess_piece.Colors.White));
        
        foreach (chess_piece enemy in enemyPieces)
        {
            board_2D_position enemyPosition = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(enemy.gameObject));

            // Both directions are required: the king must be able to take the enemy, and the enemy
            // must be able to reach the king.
            if(validator.isValid(enemyPosition, kingPosition) && validator.isValid(kingPosition, enemyPosition))
            {
                makeMove(configuration, kingPosition, enemyPosition);
                // The check result is stored before takeBack restores the board, and the capture
                // is only chosen after that.
                var kingWasInCheck = check_in_check.kingInCheck(configuration, whiteSide, validator);
                takeBack(configuration);

                if (!kingWasInCheck)
                {
                    decision.fromPosition = kingPosition.PosInChessNotation;
                    decision.toPosition = enemyPosition.PosInChessNotation;
                    decision.isFinal = true;
                    return decision;
                }
            }
        }

        foreach (chess_piece enemy in enemyPieces)
        {
            board_2D_position enemyPosition = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(enemy.gameObject));

            if(validator.isValid(enemyPosition, kingPosition))
            {
                // The king's moves do not depend on the enemy, so when the first attacker yields
                // no safe move, later attackers repeat the same tests.
                List<string> kingPossibleMoves = piecePossibleMoves(kingPosition, validator);

                foreach (string possibleMove in kingPossibleMoves)
                {
                    makeMove(configuration, kingPosition, new board_2D_position(possibleMove));

                    bool kingWasInCheck = check_in_check.kingInCheck(configuration, whiteSide, validator);

                    takeBack(configuration);

                    if (!kingWasInCheck)
                    {
                        decision.fromPosition = kingPosition.PosInChessNotation;
                        decision.toPosition = possibleMove;
                        decision.isFinal = true;
                        return decision;
                    }
                }


            }
        }

        return decision;
    }
}
