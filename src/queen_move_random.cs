/*
 * Moves the queen onto a square level with one of the pawns, and acts only when whiteSide is
 * false. Pawns are taken in ascending Y. For each, the queen first tries the square with her own X
 * and the pawn's Y, then the square with the pawn's X and her own Y. She accepts the first square
 * that is empty, reachable and that checkNextMoveIsNotFail says no pawn could then capture. The
 * decision is final when a move is found or when whiteSide is true. If no candidate works, it
 * comes back non-final with noMoves set.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using ExtensionMethods;

public class queen_move_random : AbstractAnalyzer
{
    void __I_AM_IOS_LINQ_HACK_FUNC()
    {
        List<int> list = new List<int>();
    }

    void Start()
    {
        // Reseeds Unity's shared generator when the component starts, drawing the seed with a new
        // GUID's hash code as the upper bound.
        UnityEngine.Random.seed = UnityEngine.Random.Range(0, System.Guid.NewGuid().GetHashCode());
    }

    public override ChessMoveDecision decide(board_2D_service configuration, bool whiteSide, chess_move_validator validator, ChessMoveDecision previousDecision)
    {
        ChessMoveDecision retval = previousDecision;
        // Set before any check, so both the white-side return and the missing-piece return are
        // final.
        retval.isFinal = true;

        if (whiteSide)
            return retval;

        var configurationOfPieces = AbstractAnalyzer.configurationPieces(configuration);
        // Pawns of any colour are counted here.
        var pawns = configurationOfPieces.Where(piece => piece.type == chess_piece.Types.Pawn);
        var queen = configurationOfPieces.Where(piece => piece.type == chess_piece.Types.Queen).FirstOrDefault();

        if (!pawns.Any() || queen == null)
        {
            retval.noMoves = true;
            return retval;
        }

        var queenPosition = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(queen.gameObject));

        var pawnsList = pawns.ToList();
        pawnsList.Sort((a, b) =>
            {
                return new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(a.gameObject)).Y.CompareTo(new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(b.gameObject)).Y);
            }
        );

        foreach (var p in pawnsList)
        {
            board_2D_position pawn = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(p.gameObject));

            // Example: a queen at (3, 0) and a pawn at (5, 4) give first (3, 4), then (5, 0).
            board_2D_position temp_destination = new board_2D_position(queenPosition.X, pawn.Y);

            // Written on every iteration and left in place even if no candidate passes; the end of
            // the method resets only isFinal and noMoves.
            retval.fromPosition = queenPosition.PosInChessNotation;
            retval.noMoves = false;

            if (configuration.GetChessPieceAt(temp_destination) == null &&
                validator.isValid(queenPosition, temp_destination) &&
                checkNextMoveIsNotFail(configuration, queenPosition, temp_destination, validator))
            {
                retval.toPosition = temp_destination.PosInChessNotation;
                return retval;
            }

            temp_destination = new board_2D_position(pawn.X, queenPosition.Y);

            if (configuration.GetChessPieceAt(temp_destination) == null &&
                validator.isValid(queenPosition, temp_destination) &&
                checkNextMoveIsNotFail(configuration, queenPosition, temp_destination, validator))
            {
                retval.toPosition = temp_destination.PosInChessNotation;
                return retval;
            }
        }

        // No pawn gave a square that was empty, reachable and safe from capture.
        retval.isFinal = false;
        retval.noMoves = true;
        return retval;
    }

    //false if next white move is matal
    bool checkNextMoveIsNotFail(board_2D_service configuration, board_2D_position queenFrom, board_2D_position queenTo, chess_move_validator validator)
    {
        // Plays the candidate move, then tests whether any pawn of either colour can move onto the
        // queen's new square; the move is undone on both return paths.
        makeMove(configuration, queenFrom, queenTo);

        var pawns = AbstractAnalyzer.configurationPieces(configuration).Where(p => p.type == chess_piece.Types.Pawn);
        foreach (var pawn in pawns)
        {
            var pawnPosition = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(pawn.gameObject));
            if (validator.isValid(pawnPosition, queenTo))
            {
                takeBack(configuration);
                return false;
            }
        }

        takeBack(configuration);
        return true;
    }

    /// <summary>
    /// Builds a new list in random order by giving each piece a Random.value key and sorting by
    /// that key; the input list keeps its order.
    /// </summary>
    List<chess_piece> randomShuffle(List<chess_piece> list)
    {
        var mix = new List<KeyValuePair<chess_piece, float>>();
        foreach (var item in list)
        {
            mix.Add(new KeyValuePair<chess_piece, float>(item, UnityEngine.Random.value));
        }
        mix.Sort((a, b) => a.Value.CompareTo(b.Value));
        var retval = new List<chess_piece>();
        foreach (var item in mix)
        {
            retval.Add(item.Key);
        }
        return retval;
    }
}
