/*
 * Chooses a pawn move for the given colour that either reaches a square on rank 1 or advances the
 * pawn with the greatest Y out of the queen's reach. Any pawn move whose target notation contains
 * '1' is played at once and flagged MATE_TO_BLACK. Otherwise the pawn with the greatest Y moves to
 * the first of its targets the queen cannot reach, but only when no other pawn shares its Y.
 * Failing both, the previous decision is returned unchanged.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using ExtensionMethods;

public class check_pawn_promote : AbstractAnalyzer
{
    void __I_AM_IOS_LINQ_HACK_FUNC()
    {
        List<int> list = new List<int>();
    }

    public override ChessMoveDecision decide(board_2D_service configuration, bool whiteSide, chess_move_validator validator, ChessMoveDecision previousDecision)
    {
        ChessMoveDecision retval = previousDecision;

        var pawns = AbstractAnalyzer
                            .configurationPieces(configuration)
                            .Where(piece => piece.type == chess_piece.Types.Pawn && piece.color == (whiteSide ? chess_piece.Colors.White : chess_piece.Colors.Black))
                            .ToList();
        // Sorted by ascending Y, so the rank-1 search tries low-Y pawns first and the last element
        // is the pawn with the greatest Y.
        pawns.Sort((a, b) => new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(a.gameObject)).Y
                   .CompareTo(new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(b.gameObject)).Y));

        if (!pawns.Any())
            return retval;

        #region canPromote
        foreach (var pawn in pawns)
        {
            var pawnPosition = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(pawn.gameObject));
            var pawnMoves = piecePossibleMoves(pawnPosition, validator);

            foreach (var pawnMove in pawnMoves)
            {
                // A substring test on the notation string, so any target square on rank 1 matches.
                if (pawnMove.Contains("1"))
                {
                    retval.noMoves = false;
                    retval.isFinal = true;
                    retval.fromPosition = pawnPosition.PosInChessNotation;
                    retval.toPosition = pawnMove;
                    retval.gameState = ChessMoveDecision.GameState.MATE_TO_BLACK;
                    return retval;
                }
            }
        }
        #endregion

        // Never null here, because an empty list has already returned above.
        var lastPawn = pawns.LastOrDefault();
        var queen = AbstractAnalyzer.configurationPieces(configuration).Where(piece => piece.type == chess_piece.Types.Queen).FirstOrDefault();
        var lastPawnPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(lastPawn.gameObject));
        // Example: pawns at Y 2, 4, 4 give a count of 2 for Y 4, so the queen check is skipped.
        // Pawns at Y 2, 3, 4 let it run for the single pawn at Y 4.
        bool checkQueen = (queen != null &&  pawns.Count(p => new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(p.gameObject)).Y == lastPawnPos.Y)  == 1);

        if (checkQueen)
        {
            var queenPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(queen.gameObject));
            var possibleMoves = piecePossibleMoves(lastPawnPos, validator);

            foreach (var move in possibleMoves)
            {
                // Queen reach is tested on the current board, without first simulating the pawn's
                // move.
                if (!validator.isValid(queenPos, new board_2D_position(move)))
                {
                    retval.noMoves = false;
                    retval.isFinal = true;
                    retval.fromPosition = lastPawnPos.PosInChessNotation;
                    retval.toPosition = move;
                    return retval;
                }
            }
        }

        return retval;
    }
}
