/*
 * Decides whether the white king can take a black rook without standing in check afterwards.
 * decide lists the board's pieces and tries each black rook that the validator lets the king
 * reach. Each capture is played on the board with makeMove, check_in_check is asked about the
 * result, and takeBack undoes the capture before any answer. The first rook that passes becomes a
 * final decision. If the white king is absent or no rook passes, previousDecision comes back as
 * given.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class check_king_takes : AbstractAnalyzer
{
    public check_king_takes()
    {

    }
    void __I_AM_IOS_LINQ_HACK_FUNC()
    {
        //Need this to prevent Xcode to swipe the LINQ dll when building the project
        List<int> hack_func_body = new List<int>();
    }

    public override ChessMoveDecision decide(board_2D_service configuration, bool whiteSide, chess_move_validator validator, ChessMoveDecision previousDecision)
    {
        List<chess_piece> pieces = configurationPieces(configuration);
        var blackRooks = pieces.Where(piece => piece.type == chess_piece.Types.Rook && piece.color == chess_piece.Colors.Black);
        chess_piece whiteKing = pieces.Where(piece => piece.type == chess_piece.Types.King && piece.color == chess_piece.Colors.White).FirstOrDefault();

        if (whiteKing == null)
            return previousDecision;

        board_2D_position kingPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(whiteKing.gameObject));
        ChessMoveDecision decision = previousDecision;

        foreach (chess_piece rook in blackRooks)
        {
            board_2D_position rookPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(rook.gameObject));
            if (validator.isValid(kingPos, rookPos))
            {
                makeMove(configuration, kingPos, rookPos);
                if (!check_in_check.kingInCheck(configuration, true, validator))
                {
                    // The board is restored before returning, so callers see the position
                    // unchanged and the decision carries only the two squares.
                    takeBack(configuration);
                    decision.noMoves = false;
                    decision.isFinal = true;
                    decision.fromPosition = kingPos.PosInChessNotation;
                    decision.toPosition = rookPos.PosInChessNotation;
                    return decision;
                }

                takeBack(configuration);
            }
        }

        return previousDecision;
    }
}
