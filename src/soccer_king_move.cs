/*
 * With probability moveProbabilty, steps the side's king toward the nearest enemy pawn. The pawn
 * is chosen by world-space distance between transforms. Every square in the board rectangle
 * spanned by the king and that pawn is then tried, keeping squares the validator allows that leave
 * the king out of check. The kept square with the smallest squared board distance to the pawn
 * becomes the target. The king's own square is the starting candidate, so a final move is returned
 * only when some square is strictly closer.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class soccer_king_move : AbstractAnalyzer
{
    [SerializeField]
    private float moveProbabilty = 1f;

    public override ChessMoveDecision decide(
        board_2D_service configuration, 
        bool whiteSide, 
        chess_move_validator validator, 
        ChessMoveDecision previousDecision)
    {
        var decision = new ChessMoveDecision();

        decision.isFinal = false;
        decision.noMoves = false;

        // A value of 1 always proceeds; with 0.3 the method goes on about 30% of the time.
        if(Random.value > moveProbabilty)
        {
            return decision;
        }

        var pieces = configurationPieces(configuration);

        var attackingComputerPieces = pieces.Where(piece => piece.color == 
                (whiteSide ? chess_piece.Colors.White : chess_piece.Colors.Black) &&
                piece.type == chess_piece.Types.King);

        if(!attackingComputerPieces.Any())
        {
            return decision;
        }

        var attackingComputer = attackingComputerPieces.FirstOrDefault();

        var enemyVerticalPawnPieces = pieces.Where(piece => piece.color == 
                (whiteSide ? chess_piece.Colors.Black : chess_piece.Colors.White) &&
                piece.type == chess_piece.Types.Pawn);
        
        // Distances are measured between transform positions, not board coordinates.
        List<KeyValuePair<float, chess_piece>> enemyDistances = enemyVerticalPawnPieces.Select(
                piece => new KeyValuePair<float, chess_piece>(
                        distance(attackingComputer, piece),
                        piece)
            ).ToList();
        
        enemyDistances.Sort((a, b) => a.Key.CompareTo(b.Key));

        if(enemyDistances.Any())
        {
            chess_piece closestEnemyPiece = enemyDistances[0].Value;

            board_2D_position piecePosition = 
                    new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(closestEnemyPiece.gameObject));			
            board_2D_position currentPosition = 
                    new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(attackingComputer.gameObject));
            board_2D_position closestNextPosition = new board_2D_position(currentPosition.X, currentPosition.Y);
            
            // X <0, 7> and Y <0,7>
            for(uint i = min(currentPosition.X, piecePosition.X); i <= max(currentPosition.X, piecePosition.X); i++)
            {
                for(uint j = min(currentPosition.Y, piecePosition.Y); j <= max(currentPosition.Y, piecePosition.Y); j++)
                {
                    if(validator.isValid(currentPosition, new board_2D_position(i, j)))
                    {
                        makeMove(configuration, currentPosition, new board_2D_position(i, j));

                        if (check_in_check.kingInCheck(configuration, whiteSide, validator))
                        {
                            takeBack(configuration);
                        } 
                        else // this move is fine
                        {
                            takeBack(configuration);

                            // Unsigned differences wrap when negative, but their squares still
                            // come out right modulo 2^32 for board values. With king (2,2) and
                            // pawn (4,5), the starting score is 4 + 9 = 13 and square (3,3) scores
                            // 1 + 4 = 5, so (3,3) replaces the candidate. Equal scores keep the
                            // square found earlier.
                            if ((           (piecePosition.X - closestNextPosition.X) * (piecePosition.X - closestNextPosition.X) 
                                    +       (piecePosition.Y - closestNextPosition.Y) * (piecePosition.Y - closestNextPosition.Y)) >
                                ((uint)(    (i - piecePosition.X) * (i - piecePosition.X) 
                                    +       (j - piecePosition.Y) * (j - piecePosition.Y))))
                            {
                                closestNextPosition = new board_2D_position(i, j);
                            }
                        }

                    }
                }
            }

            if (closestNextPosition != currentPosition)
            {
                decision.fromPosition = currentPosition.PosInChessNotation;
                decision.toPosition = closestNextPosition.PosInChessNotation;
                decision.isFinal = true;
                decision.noMoves = false;
            }
        }

        return decision;
    }


	private float distance(chess_piece first, chess_piece second)
    {
        return Vector3.Distance(first.gameObject.transform.position, second.gameObject.transform.position);
    }

    private uint min(uint a, uint b) { return (a > b) ? b : a; }
    private uint max(uint a, uint b) { return (a > b) ? a : b; }
}
