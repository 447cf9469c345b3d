/*
 * Checks for pawns of the given colour and a queen, then passes the previous decision through.
 * With no such pawns it is returned as is. With no queen it is marked final with no moves. With
 * both present, the queen's position is read and the decision is returned unchanged.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using ExtensionMethods;

public class free_pawn_move : AbstractAnalyzer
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

        // The queen is matched by type only.
        var queen = componentsConfiguration.Where(p => p.type == chess_piece.Types.Queen).FirstOrDefault();

        //cool no queen
        if (queen == null)
        {
            retval.noMoves = true;
            retval.isFinal = true;
            return retval;
        }
        
        var queenPosition = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(queen.gameObject));

        return retval;
    }
}
