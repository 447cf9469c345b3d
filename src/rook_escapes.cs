/*
 * Moves a black rook away when the white king could take it without ending in check. decide needs
 * a white piece and exactly two black ones. For each rook the king can reach, it plays the capture
 * with makeMove, asks check_in_check about the result, and undoes the capture with takeBack. A
 * rook whose capture is safe for the king moves to the first of its squares the king cannot reach,
 * and that becomes a final decision. Otherwise previousDecision is returned unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

public class rook_escapes : AbstractAnalyzer
{
    public rook_escapes()
    {

    }
    void __I_AM_IOS_LINQ_HACK_FUNC()
    {
        //Need this to prevent Xcode to swipe the LINQ dll when building the project
        System.Collections.Generic.List<int> hack_func_body = new System.Collections.Generic.List<int>();
    }

    public override ChessMoveDecision decide(board_2D_service configuration, bool whiteSide, chess_move_validator validator, ChessMoveDecision previousDecision)
    {
        ChessMoveDecision decision = previousDecision;

        List<chess_piece> pieces = configurationPieces(configuration);
        var blackRooks = pieces.Where(piece=>piece.color == chess_piece.Colors.Black);
        chess_piece whiteKing = pieces.Where(piece => piece.color == chess_piece.Colors.White).FirstOrDefault();

        if (whiteKing != null && blackRooks.Count() == 2)
        {
            board_2D_position firstRookPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(blackRooks.FirstOrDefault().gameObject));
            board_2D_position secondRookPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(blackRooks.LastOrDefault().gameObject));
            board_2D_position kingPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(whiteKing.gameObject));

            //Determine which rook can move
            foreach (board_2D_position pos in new board_2D_position[] { firstRookPos, secondRookPos })
            {
                if (validator.isValid(kingPos, pos))
                {
                    makeMove(configuration, kingPos, pos);
                    // A capture that leaves the king in check means this rook is covered, so it
                    // needs no escape.
                    if (check_in_check.kingInCheck(configuration, true, validator))
                    {
                        takeBack(configuration);
                        continue;
                    }
                    takeBack(configuration);

                    // Moves are listed from the rook's original square, after takeBack has
                    // restored the board.
                    List<string> possibleMoves = validator.GetPossibleMoves(pos);

                    foreach (string move in possibleMoves)
                    {
                        makeMove(configuration, pos, new board_2D_position(move));

                        // Checked with the rook already on its new square, so the validator sees
                        // the board as it would be after the escape.
                        if (!validator.isValid(kingPos, new board_2D_position(move)))
                        {
                            takeBack(configuration);

                            decision.isFinal = true;
                            decision.noMoves = false;
                            decision.fromPosition = pos.PosInChessNotation;
                            decision.toPosition = move;

                            return decision;
                        }

                        takeBack(configuration);
                    }
                }
            }
        }

        return decision;
    }
}
