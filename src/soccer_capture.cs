/*
 * Chooses a random capture for the side to move. Every pair of own piece and enemy piece is tried;
 * a pair qualifies when the validator allows the move or an en passant target exists. The capture
 * is then played on the board, kept if the own king is not in check afterwards, and taken back.
 * One kept capture is picked uniformly and returned as a final decision; if none is kept, the
 * decision stays non-final.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class soccer_capture : AbstractAnalyzer
{
    [SerializeField]
    private bool checkPawnsOnEdge;

    public override ChessMoveDecision decide(board_2D_service configuration, bool whiteSide, chess_move_validator validator, ChessMoveDecision previousDecision)
    {

        var decision = new ChessMoveDecision();

        decision.isFinal = false;
        decision.noMoves = false;

        List<chess_piece> pieces = configurationPieces(configuration);

        IEnumerable<chess_piece> agentPieces = pieces.Where(piece => piece.color == (whiteSide ? chess_piece.Colors.White : chess_piece.Colors.Black));
        IEnumerable<chess_piece> enemyPieces = pieces.Where(piece => piece.color == (whiteSide ? chess_piece.Colors.Black : chess_piece.Colors.White));

        List<KeyValuePair<string, string>> possibleMoves = new List<KeyValuePair<string, string>>();

        foreach (chess_piece agentPiece in agentPieces)
        {
            board_2D_position agentPosition = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(agentPiece.gameObject));

            foreach (chess_piece enemyPiece in enemyPieces)
            {
                board_2D_position enemyPosition = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(enemyPiece.gameObject));

                GameObject enPassantTarget = pawn_move.checkEnPassantMove(configuration, agentPosition, enemyPosition);

                if (!(validator.isValid(agentPosition, enemyPosition) || enPassantTarget != null))
                    continue;

                // Skip pawns on edge if enabled
                var isPawn = (agentPiece.type == chess_piece.Types.Pawn);
                // When checkPawnsOnEdge is set, pawn captures landing on a square with X equal to
                // 0 or 7 are discarded.
                var skipCurrentCase = ((enemyPosition.X == 0 || enemyPosition.X == 7) && isPawn && checkPawnsOnEdge);

                // Each tried capture is undone right after the check test, before the next pair is
                // examined.
                makeMove(configuration, agentPosition, enemyPosition);
                if(!check_in_check.kingInCheck(configuration, whiteSide, validator) && !skipCurrentCase)
                {
                    possibleMoves.Add(new KeyValuePair<string, string>(agentPosition.PosInChessNotation, enemyPosition.PosInChessNotation));
                }
                takeBack(configuration);
            }
        }

        if (possibleMoves.Count > 0)
        {
            // Random.Range with ints excludes the upper bound, so any index from 0 to Count - 1
            // can be drawn.
            var attack = possibleMoves[Random.Range(0, possibleMoves.Count)];

            decision.fromPosition = attack.Key;
            decision.toPosition = attack.Value;
            decision.isFinal = true;
        }

        return decision;
    }
}
