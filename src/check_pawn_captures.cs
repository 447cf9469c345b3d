/*
 * Returns an immediate capture of the queen by a pawn of the given colour, recorded as a final
 * decision with game state CHECK_TO_BLACK. Pawns are tried in enumeration order, and the first one
 * that validator.isValid lets move onto the queen's square is used. With no such pawns the
 * previous decision is returned unchanged. With no queen it is marked final with no moves.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using ExtensionMethods;

public class check_pawn_captures : AbstractAnalyzer
{
    void __I_AM_IOS_LINQ_HACK_FUNC()
    {
        List<int> list = new List<int>();
    }

    public override ChessMoveDecision decide(board_2D_service configuration, bool whiteSide, chess_move_validator validator, ChessMoveDecision previousDecision)
    {
        ChessMoveDecision retval = previousDecision;

        var componentsConfiguration = AbstractAnalyzer.configurationPieces(configuration);
        var pawns = componentsConfiguration.Where(p => p.type == chess_piece.Types.Pawn && p.color == (whiteSide ? chess_piece.Colors.White : chess_piece.Colors.Black));

        //if bot is white player
        if (!pawns.Any())
            return retval;

        // Matched by type only, so the queen's colour is not checked.
        var queen = componentsConfiguration.Where(p => p.type == chess_piece.Types.Queen).FirstOrDefault();

        //cool no queen
        if (queen == null)
        {
            retval.noMoves = true;
            retval.isFinal = true;
            return retval;
        }
        
        var queenPosition = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(queen.gameObject));
        foreach (var pawn in pawns)
        {
            board_2D_position pawnPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(pawn.gameObject));
            //queen under Attack by this pawn

            if (validator.isValid(pawnPos, queenPosition))
            {
                // The first capturing pawn wins; later pawns are not compared.
                retval.noMoves = false;
                retval.isFinal = true;
                retval.gameState = ChessMoveDecision.GameState.CHECK_TO_BLACK;
                retval.fromPosition = pawnPos.PosInChessNotation;
                retval.toPosition = queenPosition.PosInChessNotation;
                return retval;
            }
        }

        return retval;
    }
}
