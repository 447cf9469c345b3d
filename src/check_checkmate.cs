/*
 * Detects check and mate by trying moves on the board. A side in check is mated only when no move
 * of any of its pieces ends with its king out of check. Each trial is makeMove, a kingInCheck test
 * and takeBack, so the position is unchanged when the method returns. With checkBothSides set,
 * both colours are tested, and a mate on either side wins over the side asked for.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class check_checkmate : AbstractAnalyzer {

    /// <summary>
    /// Set in the inspector. When false, only the side passed to decide is tested.
    /// </summary>
    [SerializeField]
    private bool checkBothSides;

    /// <summary>
    /// для линка
    /// </summary>
    private void __I_AM_IOS_LINQ_HACK_FUNC() {
        var list = new List<int>();
    }

    public override ChessMoveDecision decide(
        board_2D_service configuration, bool whiteSide, chess_move_validator validator, ChessMoveDecision previousDecision) {

        if (!checkBothSides) {
            return decideOneSide(configuration, whiteSide, validator, previousDecision);
        }

        var decision1 = decideOneSide(configuration, true, validator, previousDecision);
        var decision2 = decideOneSide(configuration, false, validator, previousDecision);

        // White's mate is returned before Black's. If neither side is mated, the result for
        // whiteSide is returned, whether that is PROCESS or a check.
        if (decision1.isFinal && decision1.noMoves) {
            return decision1;
        }

        if (decision2.isFinal && decision2.noMoves) {
            return decision2;
        }

        return whiteSide ? decision1 : decision2;


    }

    /// <summary>
    /// Tries the moves of every piece of the side, the king's steps, blocks and captures alike;
    /// mate is reported only when none of them leaves the king out of check.
    /// </summary>
    private ChessMoveDecision decideOneSide(
        board_2D_service configuration, bool whiteSide, chess_move_validator validator, ChessMoveDecision previousDecision) {

        // Default result: not final, game in progress. It is returned as is when the king is not
        // in check or when no king of that colour is on the board.
        var decision = new ChessMoveDecision(previousDecision);
        decision.isFinal = false;
        decision.gameState = ChessMoveDecision.GameState.PROCESS;

        var kingInCheck = check_in_check.kingInCheck(configuration, whiteSide, validator);
        if (!kingInCheck) {
            return decision;
        }

        //поиск короля нужного цвета
        var xColor = whiteSide ? chess_piece.Colors.White : chess_piece.Colors.Black;
        var pieces = configurationPieces(configuration);
        var king =
            (from piece in pieces
             where piece.color == xColor && piece.type == chess_piece.Types.King
             select piece).FirstOrDefault();

        if (king == null) {
            return decision;
        }

        var ownPieces = (from piece in pieces where piece.color == xColor select piece).ToList();


        //перебираем все поля, если есть хоть одна валидная позиция, то не мат
        var ret = false;
        // The search stops at the first own move that leaves the king safe. The three breaks leave
        // the y loop, the x loop and the piece loop in turn.
        foreach (var ownPiece in ownPieces) {
            var piecePos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(ownPiece.gameObject));
            for (uint x = 0; x < 8; x++) {
                for (uint y = 0; y < 8; y++) {
                    var pieceMoveTo = new board_2D_position(x, y);

                    if (validator.isValid(piecePos, pieceMoveTo)) {

                        makeMove(configuration, piecePos, pieceMoveTo);
                        var isChecked = check_in_check.kingInCheck(configuration, whiteSide, validator);

                        if (!isChecked) {
                            ret = true;
                            // takeBack runs before break, so the board is restored even when the
                            // search ends early.
                            takeBack(configuration);
                            break;
                        }
                        takeBack(configuration);
                    }

                }
                if (ret) {
                    break;
                }
            }
            if (ret) {
                break;
            }
        }

        if (!ret) {
            decision.isFinal = true;
            decision.noMoves = true;
            // The state names the side that has no escape: MATE_TO_WHITE when whiteSide is true.
            decision.gameState = whiteSide
                ? ChessMoveDecision.GameState.MATE_TO_WHITE
                : ChessMoveDecision.GameState.MATE_TO_BLACK;
        } else {

            // isFinal stays false here, so a check with at least one escape keeps the game going.
            decision.noMoves = false;
            decision.gameState = whiteSide
                ? ChessMoveDecision.GameState.CHECK_TO_WHITE
                : ChessMoveDecision.GameState.CHECK_TO_BLACK;
        }

        return decision;

    }

}
