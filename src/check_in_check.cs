/*
 * Reports whether a side's king is attacked. The mate, stalemate and random-move analyzers call
 * kingInCheck as their test after each trial move. decide only marks the state as a check for the
 * given side and never ends the game.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class check_in_check : AbstractAnalyzer {

    /// <summary>
    /// для линка
    /// </summary>
    private void __I_AM_IOS_LINQ_HACK_FUNC() {
        var list = new List<int>();
    }

    public override ChessMoveDecision decide(
        board_2D_service configuration, bool whiteSide, chess_move_validator validator, ChessMoveDecision previousDecision) {

        var decision = new ChessMoveDecision(previousDecision);
        decision.isFinal = false;
        decision.gameState = ChessMoveDecision.GameState.PROCESS;

        if (kingInCheck(configuration, whiteSide, validator)) {
            decision.gameState = whiteSide
                ? ChessMoveDecision.GameState.CHECK_TO_WHITE
                : ChessMoveDecision.GameState.CHECK_TO_BLACK;
        }

        return decision;
    }

    public static bool kingInCheck(board_2D_service configuration, bool isCheckingWhite, chess_move_validator validator) {
        var pieces = configurationPieces(configuration);

        var xColor = isCheckingWhite ? chess_piece.Colors.White : chess_piece.Colors.Black;

        var king =
            (from piece in pieces
             where (piece.color == xColor) && (piece.type == chess_piece.Types.King)
             select piece).FirstOrDefault();

        // With no king of that colour, the side counts as not in check.
        if (king == null) {
            return false;
        }

        var kingPost = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(king.gameObject));
        var enemyColor = king.color.OpponentColor();

        var enemies =
            from piece in pieces
            where piece.color == enemyColor
            select piece;

        foreach (var e in enemies) {
            var ePos = new board_2D_position((configuration.GetBoardObjectPositionInChessNotation(e.gameObject)));
            // The enemy king is tested by adjacency alone, not by the validator. Any of the eight
            // neighbouring squares counts as an attack.
            if (e.type == chess_piece.Types.King) {
                if (BoardCoordinatesService.IsAdjoining(ePos, kingPost)) {
                    return true;
                }
            } else {

                // isValid covers the piece's movement rule and a clear path. If the validator
                // component is disabled it accepts every pair, so any enemy piece then gives
                // check.
                if (validator.isValid(ePos, kingPost)) {
                    return true;
                }
            }
        }

        return false;
    }



}
