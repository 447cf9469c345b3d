/*
 * Detects stalemate for the side to move. With neither king in check, it tries every move of that
 * side on the board and ends the game when none leaves its own king safe. Moves are tried by
 * makeMove, kingInCheck and takeBack, so the board is unchanged afterwards. The result is final
 * only in the stalemate case.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class check_stalemate : AbstractAnalyzer {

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

        var whiteKingInCheck = check_in_check.kingInCheck(configuration, true, validator);
        var blackKingInCheck = check_in_check.kingInCheck(configuration, false, validator);

        // A check on either king rules out stalemate. The state is then named from whiteSide,
        // whichever king is attacked.
        if (whiteKingInCheck || blackKingInCheck) {
            decision.gameState = whiteSide
                ? ChessMoveDecision.GameState.CHECK_TO_WHITE
                : ChessMoveDecision.GameState.CHECK_TO_BLACK;
            return decision;
        }

        // Stalemate for the side to move ends the game.
        var sideStealemate = decideOneSide(configuration, whiteSide, validator);

        if (sideStealemate.gameState == ChessMoveDecision.GameState.STALEMATE) {

            decision.gameState = ChessMoveDecision.GameState.STALEMATE;
            decision.isFinal = true;
            decision.noMoves = true;
        }

        return decision;

    }

    /// <summary>
    /// Moves of every piece of the side are tried. Any piece that could still move
    /// prevents stalemate here.
    /// </summary>
    private ChessMoveDecision decideOneSide(
        board_2D_service configuration, bool whiteSide, chess_move_validator validator) {

        // Built without previousDecision, because decide reads only its gameState.
        var decision = new ChessMoveDecision();
        decision.isFinal = false;
        decision.gameState = ChessMoveDecision.GameState.PROCESS;

        //поиск короля нужного цвета
        var xColor = whiteSide ? chess_piece.Colors.White : chess_piece.Colors.Black;
        var pieces = configurationPieces(configuration);
        var king =
            (from piece in pieces
             where piece.color == xColor && piece.type == chess_piece.Types.King
             select piece).FirstOrDefault();

        // With no king of the colour, no stalemate is reported and the state stays PROCESS.
        if (king == null) {
            return decision;
        }

        var ownPieces = (from piece in pieces where piece.color == xColor select piece).ToList();

        //перебираем все поля, если есть хоть одна валидная позиция, то не мат
        var ret = false;
        // Any own move that leaves the king out of check ends the search. The break chain leaves
        // all three loops, and takeBack runs before it so the board is restored.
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

        // ret is still false here only after every own piece was tried against all 64 squares.
        // Because decide already ruled out check, having no legal move means stalemate rather than
        // mate.
        if (!ret) {
            decision.noMoves = true;
            decision.isFinal = true;
            decision.gameState = ChessMoveDecision.GameState.STALEMATE;
        }

        return decision;

    }


}
