/*
 * Picks a queen move that chases the pawns on the lowest row once any pawn is below
 * activateHorizontal, scoring each move by looking one pawn reply ahead. decide tries each queen
 * destination with makeMove, scores the pawn's answers with nested makeMove/takeBack pairs, and
 * returns the highest-scoring candidate. checkQueenCaptured is a self-contained probe: it makes a
 * queen move, asks whether any pawn could then move onto her square, and takes the move back. The
 * code relies on each takeBack undoing the matching makeMove, so every level restores the board
 * before its loop moves on.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class pursuit_leading_pawns_deeper : AbstractAnalyzer
{
    /// <summary>
    /// Row threshold for activation: the search runs only when the lowest pawn row is strictly
    /// below it. With 4, a pawn on row 3 starts the search and a pawn on row 4 does not.
    /// </summary>
    [SerializeField]
    private int activateHorizontal = 4;
    /// <summary>
    /// Starting score for a queen move that lands on a pawn; unset, it is 0.
    /// </summary>
    [SerializeField]
    private float intermediateCaptureReward;
    /// <summary>
    /// Added for each pawn reply that reaches row 1. It is also the whole score of a queen move
    /// that leaves the chosen pawn with no move at all.
    /// </summary>
    [SerializeField]
    private float rewardRank7Control;

    public override ChessMoveDecision decide(board_2D_service configuration, bool whiteSide, chess_move_validator validator, ChessMoveDecision previousDecision)
    {
        ChessMoveDecision result = previousDecision;

        List<chess_piece> pieces = configurationPieces(configuration);

        chess_piece queen = pieces.Where(p => p.type == chess_piece.Types.Queen).FirstOrDefault();
        List<chess_piece> pawns = pieces.Where(p => p.type == chess_piece.Types.Pawn).ToList();
        // Sorted ascending by row, so the first pawn is the one nearest row 0. With no pawns the
        // method returns the incoming decision.
        pawns.Sort((a, b) => new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(a.gameObject)).Y.CompareTo(new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(b.gameObject)).Y));
        chess_piece closestPawn = pawns.FirstOrDefault();
        if (closestPawn == null) return result;

        board_2D_position pos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(closestPawn.gameObject));

        // With no queen nothing is searched and the previous decision is returned unchanged.
        bool activate = pos.Y < activateHorizontal && queen != null;

        if (activate)
        {
            // Every pawn on the lowest row is searched, so two pawns tied on row 2 are each tried.
            IEnumerable<chess_piece> pawnsToProtect = pawns.Where(p => new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(p.gameObject)).Y == pos.Y);

            board_2D_position queenPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(queen.gameObject));

            // max gates only the scored branch below: a candidate is added there only if it beats
            // every earlier scored one.
            float max = float.MinValue;
            List<KeyValuePair<ChessMoveDecision, float>> decisions = new List<KeyValuePair<ChessMoveDecision, float>>();

            foreach (chess_piece pawn in pawnsToProtect)
            {
                board_2D_position pawnPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(pawn.gameObject));

                // The candidate destinations are read from the queen's square.
                List<string> pawnMoves = piecePossibleMoves(queenPos, validator);

                foreach (string s in pawnMoves)
                {
                    // Destinations where a pawn could take the queen are dropped before any
                    // scoring.
                    if (checkQueenCaptured(configuration, queenPos, new board_2D_position(s), validator)) continue;

                    float curScore = 0;
                    board_2D_position newQueenPos = new board_2D_position(s);
                    if (newQueenPos.Y == 0) continue;
                    // Landing on a pawn seeds the score; with intermediateCaptureReward 2 the move
                    // starts at 2 before replies are counted.
                    if (configuration.GetBoardObjectAt(newQueenPos) != null && configuration.GetBoardObjectAt(newQueenPos).GetComponent<chess_piece>().type == chess_piece.Types.Pawn)
                        curScore = intermediateCaptureReward;

                    makeMove(configuration, queenPos, newQueenPos);

                    // If the queen took this very pawn there are no replies, so the loop below is
                    // empty and the score is only the seed.
                    bool pawnCaptured = newQueenPos.PosInChessNotation == pawnPos.PosInChessNotation;
                    List<string> pawnsMoveTo = pawnCaptured ? new List<string>() : piecePossibleMoves(pawnPos, validator);
                    // A pawn left with no move yields a candidate worth rewardRank7Control that
                    // bypasses the max comparison.
                    if (!pawnCaptured && pawnsMoveTo.Count() < 1)
                    {
                        ChessMoveDecision decision = new ChessMoveDecision();
                        decision.isFinal = true;
                        decision.noMoves = false;
                        decision.fromPosition = queenPos.PosInChessNotation;
                        decision.toPosition = s;
                        decisions.Add(new KeyValuePair<ChessMoveDecision, float>(decision, rewardRank7Control));
                    }
                    else
                    {
                        foreach (string sPawnsMoveTo in pawnsMoveTo)
                        {
                            // Replies onto row 0 are not scored.
                            if (new board_2D_position(sPawnsMoveTo).Y == 0) continue;

                            board_2D_position pawnNewPos = new board_2D_position(sPawnsMoveTo);

                            makeMove(configuration, pawnPos, pawnNewPos);
                            // Adds 1 when the queen, from her new square, could take the pawn
                            // where it went without a pawn taking her back. checkQueenCaptured
                            // makes and retracts that capture itself, on top of the two moves
                            // already made.
                            if (validator.isValid(new board_2D_position(s), pawnNewPos) && !checkQueenCaptured(configuration, new board_2D_position(s), pawnNewPos, validator))
                                curScore += 1;
                            // Trace: with seed 0, one reply the queen can take (+1) and one
                            // reaching row 1 with rewardRank7Control 3 (+3), the score is 4.
                            if (pawnNewPos.Y == 1)
                                curScore += rewardRank7Control;
                            takeBack(configuration);
                        }

                        // Only positive scores qualify, so a move with no seed and no good reply
                        // is never added here.
                        if (curScore > max && curScore > 0)
                        {
                            max = curScore;
                            ChessMoveDecision decision = new ChessMoveDecision();
                            decision.isFinal = true;
                            decision.noMoves = false;
                            decision.fromPosition = queenPos.PosInChessNotation;
                            decision.toPosition = s;
                            decisions.Add(new KeyValuePair<ChessMoveDecision, float>(decision, curScore));
                        }
                    }
                    // Undoes the queen move; it must come after the reply loop's own takeBack
                    // calls.
                    takeBack(configuration);
                }
            }
            if (decisions.Count > 0)
            {
                // Ascending sort, so the last entry holds the highest score.
                decisions.Sort((a, b) => a.Value.CompareTo(b.Value));
                result = decisions[decisions.Count - 1].Key;
            }
        }

        return result;
    }

    /// <summary>
    /// Returns true when, after the queen moves from queenPos to newPos, any pawn has a valid move
    /// onto newPos. The board is restored on both return paths, so callers need no takeBack of
    /// their own.
    /// </summary>
    private bool checkQueenCaptured(board_2D_service configuration, board_2D_position queenPos, board_2D_position newPos, chess_move_validator validator)
    {
        makeMove(configuration, queenPos, newPos);
        IEnumerable<chess_piece> pawns = configurationPieces(configuration).Where(p => p.type == chess_piece.Types.Pawn);
        foreach (chess_piece pawn in pawns)
        {
            board_2D_position pawnPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(pawn.gameObject));
            if (validator.isValid(pawnPos, newPos))
            {
                takeBack(configuration);
                return true;
            }
        }
        takeBack(configuration);
        return false;
    }
}
