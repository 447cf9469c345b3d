/*
 * Chooses a random move for one side by trying candidates on the live board and keeping only those
 * after which its own king is not in check. Each trial is makeMove, then
 * check_in_check.kingInCheck, then takeBack, so the board is back to its starting position after
 * every candidate. With preferCaptures set, a capture pass runs first and returns at once if it
 * finds anything; otherwise a full scan builds the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Picks a random legal move for the given side. With preferCaptures set it first tries only
/// captures and en passant moves that leave the own king out of check. Otherwise it falls back to
/// any valid move that leaves the own king out of check.
/// </summary>
public class RandomMoveAnalyzer : AbstractAnalyzer {

    /// <summary>
    /// Set in the inspector. When true, decide first draws only from moves that land on an occupied
    /// square or are en passant.
    /// </summary>
    [SerializeField]
    private bool preferCaptures;

    /// <summary>
    /// для линка
    /// </summary>
    private void __I_AM_IOS_LINQ_HACK_FUNC() {
        var list = new List<int>();
    }

    void Start () {
        UnityEngine.Random.seed = UnityEngine.Random.Range(0, Guid.NewGuid().GetHashCode());
    }

    public override ChessMoveDecision decide(board_2D_service configuration, bool whiteSide, chess_move_validator validator, ChessMoveDecision previousDecision) {

        // Starting value, and the result when no move qualifies: a final decision with noMoves
        // set, built from previousDecision.
        var decision = new ChessMoveDecision(previousDecision);
        decision.noMoves = true;
        decision.isFinal = true;

        var moveList = new List<ChessMoveDecision>();

        if (preferCaptures) {
            var pieces = from p in configurationPieces(configuration) where p.color == (whiteSide ? chess_piece.Colors.White : chess_piece.Colors.Black) select p;
            foreach (var p in pieces) {
                var from = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(p.gameObject));
                var piecePossibleMoves = this.piecePossibleMoves(from, validator);
                foreach (var to in piecePossibleMoves) {
                    var target = new board_2D_position(to);

                    // Computed before makeMove, because after the trial move the target square
                    // holds the moving piece. It is true for any board object on the target, not
                    // only rooks.
                    var isRookWithCapture = configuration.GetBoardObjectAt(target) != null;

                    var isPawnWithEnPassant = pawn_move.checkEnPassantMove(configuration, from, target) != null;

                    // Trial move on the real board. takeBack must follow before the next
                    // candidate, or later lookups see a changed position.
                    makeMove(configuration, from, target);
                    var kingInCheck = check_in_check.kingInCheck(configuration, whiteSide, validator);
                    takeBack(configuration);

                    if (isRookWithCapture || isPawnWithEnPassant) {
                        if (!kingInCheck) {
                            var moveDecision = new ChessMoveDecision();
                            moveDecision.isFinal = true;
                            moveDecision.noMoves = false;
                            moveDecision.fromPosition = from.PosInChessNotation;
                            // to is already a chess-notation string from piecePossibleMoves, so it
                            // is stored without conversion. This decision is built without
                            // previousDecision, unlike the ones from the fallback scan.
                            moveDecision.toPosition = to;
                            moveList.Add(moveDecision);
                        }
                    }


                }

            }

            if (moveList.Count > 0) {
                // Random.Range with ints excludes the upper bound, so with 3 moves i is 0, 1 or 2.
                var i = UnityEngine.Random.Range(0, moveList.Count);
                return moveList[i];
            }

        }

        moveList.Clear();


        // Fallback scan pairs every own piece on the 8x8 board with every target square the
        // validator accepts, which is at most 64 x 64 checks.
        for (uint x = 0; x < 8; x++) {
            for (uint y = 0; y < 8; y++) {
                var chessPiece = configuration.GetChessPieceAt(new board_2D_position(x, y));
                if (chessPiece == null) {
                    continue;
                }
                if (chessPiece.color != (whiteSide ? chess_piece.Colors.White : chess_piece.Colors.Black)) {
                    continue;
                }

                for (uint x_ = 0; x_ < 8; x_++) {
                    for (uint y_ = 0; y_ < 8; y_++) {
                        if (validator.isValid(new board_2D_position(x, y), new board_2D_position(x_, y_))) {

                            // Every move is tried on the board and refused if it leaves the own
                            // king attacked.
                            //проверяем, будет ли король под шахом после хода....
                            makeMove(configuration, new board_2D_position(x, y), new board_2D_position(x_, y_));
                            var kingInCheck = check_in_check.kingInCheck(configuration, whiteSide, validator);
                            // Both branches undo the trial move, so the board is restored whether
                            // or not the move is kept.
                            if (kingInCheck) {
                                takeBack(configuration);
                                continue;
                            }
                            takeBack(configuration);

                            var moveDecision = new ChessMoveDecision(previousDecision);
                            moveDecision.isFinal = true;
                            moveDecision.noMoves = false;
                            moveDecision.fromPosition = new board_2D_position(x, y).PosInChessNotation;
                            moveDecision.toPosition = new board_2D_position(x_, y_).PosInChessNotation;
                            moveList.Add(moveDecision);
                        }
                    }
                }
            }
        }

        // When the list is empty, decision stays the noMoves result set at the top.
        if (moveList.Count > 0) {
            var i = UnityEngine.Random.Range(0, moveList.Count);
            decision = moveList[i];
        }


        return decision;
    }

}
