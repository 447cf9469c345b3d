/*
 * Moves the white king toward the nearer black rook, choosing the safe square that lies closest to
 * that rook. decide needs at least two black rooks and picks the nearer one by scene distance. It
 * then tries every king move with makeMove, checks it with check_in_check and undoes it with
 * takeBack. With fewer rooks, or with no safe square nearer than the king's current one,
 * previousDecision returns unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

public class king_move_to_rook : AbstractAnalyzer
{
    public king_move_to_rook()
    {

    }

    void __I_AM_IOS_LINQ_HACK_FUNC()
    {
        //Need this to prevent Xcode to swipe the LINQ dll when building the project
        System.Collections.Generic.List<int> hack_func_body = new System.Collections.Generic.List<int>();
    }


    public override ChessMoveDecision decide(board_2D_service configuration, bool whiteSide, chess_move_validator validator, ChessMoveDecision previousDecision)
    {
        List<chess_piece> pieces = configurationPieces(configuration);
        var blackRooks = pieces.Where(piece => piece.type == chess_piece.Types.Rook && piece.color == chess_piece.Colors.Black);
        chess_piece whiteKing = pieces.Where(piece => piece.type == chess_piece.Types.King && piece.color == chess_piece.Colors.White).FirstOrDefault();

        if (whiteKing == null)
            return previousDecision;

        // Only the first two rooks of the query are compared. Each ToList call re-runs the
        // deferred filter.
        if (blackRooks.Count() > 1)
        {
            chess_piece rook_1 = blackRooks.ToList()[0];
            chess_piece rook_2 = blackRooks.ToList()[1];

            float dist1 = Vector3.Distance(rook_1.gameObject.transform.position, whiteKing.gameObject.transform.position);
            float dist2 = Vector3.Distance(rook_2.gameObject.transform.position, whiteKing.gameObject.transform.position);

            // Distance is measured between transform positions in world space, not in squares. On
            // a tie the second rook is taken.
            chess_piece rook = dist1 < dist2 ? rook_1 : rook_2;
            board_2D_position rookPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(rook.gameObject));

            board_2D_position kingPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(whiteKing.gameObject));
            // Starts at the king's own square, so a safe move is kept only when it lies nearer the
            // rook than the king does now.
            board_2D_position farthetsMove = new board_2D_position(kingPos.X, kingPos.Y);

            List<string> moves = piecePossibleMoves(kingPos, validator);

            foreach (string move in moves)
            {
                board_2D_position kingMoveTo = new board_2D_position(move);
                makeMove(configuration, kingPos, kingMoveTo);
                if (check_in_check.kingInCheck(configuration, true, validator))
                {
                    takeBack(configuration);
                }
                else
                {
                    takeBack(configuration);
                    // Compares squared distances in squares, so no root is needed, and a tie keeps
                    // the earlier move. Example: with the rook at (3,3) and the king at (0,0), the
                    // start holds 18. A safe move to (1,1) gives 8 and replaces it. A later (1,0)
                    // gives 13, which is not below 8, so (1,1) stays.
                    if((rookPos.X-farthetsMove.X)*(rookPos.X - farthetsMove.X) + (rookPos.Y - farthetsMove.Y)*(rookPos.Y - farthetsMove.Y) >
                        (kingMoveTo.X - rookPos.X) * (kingMoveTo.X - rookPos.X) + (kingMoveTo.Y - rookPos.Y) * (kingMoveTo.Y - rookPos.Y) )
                    {
                        farthetsMove = kingMoveTo;
                    }
                }
            }

            // Positions compare by square, and the king's own square is never one of its moves, so
            // this is true only once a nearer safe square was found.
            if(farthetsMove != kingPos)
            {
                previousDecision.fromPosition = kingPos.PosInChessNotation;
                previousDecision.toPosition = farthetsMove.PosInChessNotation;
                previousDecision.isFinal = true;
                previousDecision.noMoves = false;
            }


            return previousDecision;
        }
        return previousDecision;
    }

    private uint min(uint a, uint b)
    {
        return a > b ? b : a;
    }
    private uint max(uint a, uint b)
    {
        return a > b ? a : b;
    }
}
