/*
 * Picks a move that shields one of the given colour's pawns from the queen. decide finds each such
 * pawn the queen can currently reach. It first asks findHelperPawn for a different pawn move that
 * would let the queen be taken back on that square. Only when no attacked pawn has such a helper
 * does it ask pawnMoveFromAttack to move an attacked pawn itself. Both helpers try moves on the
 * shared board with makeMove and undo each with a matching takeBack before returning. When nothing
 * applies, the previous decision comes back untouched.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ExtensionMethods;

public class check_pawn_attacked : AbstractAnalyzer
{
    void __I_AM_IOS_LINQ_HACK_FUNC()
    {
        List<int> list = new List<int>();
    }

    public override ChessMoveDecision decide(board_2D_service configuration, bool whiteSide, chess_move_validator validator, ChessMoveDecision previousDecision)
    {
        // The incoming decision object is changed in place and returned, so any field not set here
        // keeps its incoming value.
        ChessMoveDecision retval = previousDecision;
        var componentsConfiguration = AbstractAnalyzer.configurationPieces(configuration);
        // A deferred LINQ query, so it is re-evaluated each time it is enumerated, including
        // inside findHelperPawn.
        var freePawns = componentsConfiguration.Where(p => p.type == chess_piece.Types.Pawn && p.color == (whiteSide ? chess_piece.Colors.White : chess_piece.Colors.Black));

        //if bot is white player
        if (!freePawns.Any())
            return retval;

        // The queen is matched by type only, of either colour, and the first one found is used.
        var queen = componentsConfiguration.Where(p => p.type == chess_piece.Types.Queen).FirstOrDefault();

        //cool no queen
        if (queen == null)
        {
            // Without a queen there is nothing to defend against, so the decision is marked final
            // with no move.
            retval.noMoves = true;
            retval.isFinal = true;
            return retval;
        }

        var queenPosition = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(queen.gameObject));

        // First pass: defending an attacked pawn with a different pawn is preferred over moving
        // the attacked pawn.
        foreach (var pawn in freePawns)
        {
            board_2D_position pawnPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(pawn.gameObject));
            //this pawn under attack by queen

            if (validator.isValid(queenPosition, pawnPos))
            {
                Move helper = findHelperPawn(configuration, freePawns, validator, queenPosition, pawnPos);
                if (helper.exists)
                {
                    retval.fromPosition = helper.from;
                    retval.toPosition = helper.to;
                    retval.isFinal = true;
                    retval.noMoves = false;
                    return retval;
                }
            }
        }

        // Second pass, reached only when no attacked pawn could be defended: an attacked pawn
        // moves itself.
        foreach (var pawn in freePawns)
        {
            board_2D_position pawnPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(pawn.gameObject));
            //this pawn under attack by queen

            if (validator.isValid(queenPosition, pawnPos))
            {
                Move move = pawnMoveFromAttack(configuration, pawnPos, queenPosition, validator);
                if (move.exists)
                {
                    retval.fromPosition = move.from;
                    retval.toPosition = move.to;
                    retval.isFinal = true;
                    retval.noMoves = false;
                    return retval;
                }
            }
        }

        return retval;
    }

    /// <summary>
    /// Result holder for the helpers; exists stays false, its default, when no move was found.
    /// </summary>
    class Move
    {
        public string from;
        public string to;
        public bool exists;
    }

    /// <summary>
    /// Picks a destination in three tiers: the first square the queen cannot reach, then the first
    /// square where some pawn could retake after the queen captures there, otherwise a random move.
    /// exists is false only when the pawn has no moves at all.
    /// </summary>
    Move pawnMoveFromAttack(board_2D_service configuration, board_2D_position problemPawn, board_2D_position queenPosition, chess_move_validator validator)
    {
        Move retval = new Move();
        List<string> pawnMoves = piecePossibleMoves(problemPawn, validator);

        if (pawnMoves.Count > 0)
        {
            retval.exists = true;
            retval.from = problemPawn.PosInChessNotation;
            retval.to = String.Empty;

            foreach (var moveTo in pawnMoves)
            {
                // The pawn is moved first so the reach test below runs on the board as it would
                // stand after the move.
                makeMove(configuration, problemPawn, new board_2D_position(moveTo));
                if (!validator.isValid(queenPosition, new board_2D_position(moveTo)))
                {
                    takeBack(configuration);
                    retval.to = moveTo;
                    return retval;
                }

                // Simulates the queen capturing on the new square, then checks whether any pawn of
                // either colour has a move onto that square and so could take the queen back.
                makeMove(configuration, queenPosition, new board_2D_position(moveTo));
                var isIdealMove = AbstractAnalyzer.configurationPieces(configuration).Where(piece => piece.type == chess_piece.Types.Pawn).Select(piece =>
                    {
                        var piecePosition = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(piece.gameObject));
                        return piecePossibleMoves(piecePosition, validator);
                    }).Any(l => l.Any(pos => pos == moveTo));

                // One takeBack for each of the two makeMove calls above.
                takeBack(configuration);
                takeBack(configuration);

                if (isIdealMove)
                {
                    retval.to = moveTo;
                    return retval;
                }
            }

            // No safe or defended square was found. Random.Range with int bounds excludes the
            // upper bound, so three moves give an index of 0, 1 or 2.
            if (retval.to == String.Empty)
                retval.to = pawnMoves[UnityEngine.Random.Range(0, pawnMoves.Count)];
        }

        return retval;
    }

    /// <summary>
    /// Searches for another pawn move after which, if the queen took the attacked pawn, the moved
    /// pawn could capture on that square. The first pawn and destination found in enumeration order
    /// win.
    /// </summary>
    Move findHelperPawn(board_2D_service configuration, IEnumerable<chess_piece> pawns, chess_move_validator validator, board_2D_position queenAttack, board_2D_position problemPawn)
    {
        Move retval = new Move();
        retval.exists = false;
        foreach (var pawn in pawns)
        {
            board_2D_position pawnPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(pawn.gameObject));

            // The attacked pawn cannot act as its own helper.
            if (pawnPos == problemPawn)
                continue;

            List<string> pawnMoves = piecePossibleMoves(pawnPos, validator);
            foreach (var movePawnTo in pawnMoves)
            {
                board_2D_position helperDestination = new board_2D_position(movePawnTo);

                makeMove(configuration, pawnPos, helperDestination);
                // The queen is then played onto the attacked pawn's square, so isValid tests a
                // real recapture from the helper's new square.
                makeMove(configuration, queenAttack, problemPawn);

                if (validator.isValid(helperDestination, problemPawn))
                {
                    takeBack(configuration);
                    takeBack(configuration);
                    retval.exists = true;
                    retval.from = pawnPos.PosInChessNotation;
                    retval.to = movePawnTo;
                    return retval;
                }
                takeBack(configuration);
                takeBack(configuration);
            }
        }

        return retval;
    }
}
