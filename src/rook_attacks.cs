/*
 * Chooses a move for one of the two black rooks by a shallow minimax search scored with a weighted
 * evaluation. decide tries every rook move and drops those that leave a rook for the king to take
 * or that stalemate the king. It scores the rest with analyze. analyze alternates king replies,
 * which minimise, and rook moves, which maximise, playing each move with makeMove and undoing it
 * with takeBack until depth zero calls evaluate. The best-scoring move becomes a final decision;
 * with none, previousDecision is returned.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;


public class rook_attacks : AbstractAnalyzer
{
    public rook_attacks()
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
        // Here pieces are split by colour only: every black piece counts as a rook and the first
        // white piece as the king. evaluate and analyze filter by type instead.
        var blackRooks = pieces.Where(piece => piece.color == chess_piece.Colors.Black);
        chess_piece whiteKing = pieces.Where(piece => piece.color == chess_piece.Colors.White).FirstOrDefault();

        List<KeyValuePair<ChessMoveDecision, int>> possibleDecisions = new List<KeyValuePair<ChessMoveDecision, int>>();

        if (whiteKing != null && blackRooks.Count() == 2)
        {
            board_2D_position firstRookPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(blackRooks.FirstOrDefault().gameObject));
            board_2D_position secondRookPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(blackRooks.LastOrDefault().gameObject));
            board_2D_position kingPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(whiteKing.gameObject));

            int maxAnalyzeResult = Int32.MinValue;

            foreach (board_2D_position rookPos in new board_2D_position[] { firstRookPos, secondRookPos })
            {
                board_2D_position otherRookPos = firstRookPos == rookPos ? secondRookPos : firstRookPos;


                List<string> possibleMoves = validator.GetPossibleMoves(rookPos);

                foreach (string move in possibleMoves)
                {
                    board_2D_position moveTo = new board_2D_position(move);
                    makeMove(configuration, rookPos, moveTo);

                    //Check the other rook would not hang and the white king not in check if the rook would have nowhere to move
                    if (validator.isValid(kingPos, moveTo) || validator.isValid(kingPos, otherRookPos))
                    {
                        takeBack(configuration);
                        continue;
                    }
                    else if (validator.GetPossibleMoves(kingPos).Count == 0 && !check_in_check.kingInCheck(configuration, true, validator))
                    {
                        takeBack(configuration);
                        continue;
                    }
                    // At depth 1 the king answers once and evaluate scores each reply, taking the
                    // lowest, so a move is valued by its worst case for black. If every king reply
                    // walks into check, the minimum stays at Int32.MaxValue and that move outranks
                    // any scored one.
                    int analyzeResult = analyze(configuration, true, validator, 1);
                    // Only strict improvements are stored, so the stored values rise in insertion
                    // order. Exactly one entry holds the maximum: the earliest move that reached
                    // it.
                    if (analyzeResult > maxAnalyzeResult)
                    {
                        maxAnalyzeResult = analyzeResult;
                        ChessMoveDecision newDecision = new ChessMoveDecision();
                        newDecision.noMoves = false;
                        newDecision.isFinal = true;
                        newDecision.fromPosition = rookPos.PosInChessNotation;
                        newDecision.toPosition = move;

                        possibleDecisions.Add(new KeyValuePair<ChessMoveDecision, int>(newDecision, analyzeResult));
                    }

                    takeBack(configuration);
                }
            }
        }
        if (possibleDecisions.Count > 0)
        {
            //Sort for max results
            possibleDecisions.Sort((KeyValuePair<ChessMoveDecision, int> a, KeyValuePair<ChessMoveDecision, int> b) => { return b.Value.CompareTo(a.Value); });

            int maxValue = possibleDecisions[0].Value;
            List<KeyValuePair<ChessMoveDecision, int>> maxDecisions = possibleDecisions.Where(x => x.Value == maxValue).ToList();
            // Because the top value is unique, maxDecisions has one entry, and this returns that
            // earliest best move.
            return maxDecisions[maxDecisions.Count - 1].Key;
        }

        return decision;
    }

    /// <summary>
    /// Scores a position for black, where higher means the white king is more confined. Example:
    /// king on a corner, not in check, with three moves and rooks at (2,5) and (3,6). That gives
    /// 10*(10-3)=70, corner 40+160=200, average distance (5+6)/2=5 and rooksStanding 50, for a
    /// total of 325.
    /// </summary>
    private int evaluate(board_2D_service configuration, chess_move_validator validator)
    {
        List<chess_piece> pieces = configurationPieces(configuration);
        chess_piece whiteKing = pieces.Where(x => x.type == chess_piece.Types.King).FirstOrDefault();

        // A missing king scores 10000 and fewer than two rooks scores -20000, so losing a rook
        // outweighs any positional gain.
        if (whiteKing == null)
            return 10000;

        board_2D_position kingPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(whiteKing.gameObject));

        var blackRooks = pieces.Where(x => x.type == chess_piece.Types.Rook);

        if (blackRooks.Count() < 2)
            return -20000;

        board_2D_position firstRookPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(blackRooks.FirstOrDefault().gameObject));
        board_2D_position secondRookPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(blackRooks.LastOrDefault().gameObject));

        int relativelyCorner = 0;

        // Squares outside the central block of files and ranks 2 to 5 earn 40. Edge squares earn
        // 160 more, 200 in all.
        if (kingPos.X < 2 || kingPos.Y < 2 || kingPos.X > 5 || kingPos.Y > 5)
        {
            relativelyCorner = 40;
        }
        if (kingPos.X == 0 || kingPos.X == 7 || kingPos.Y == 0 || kingPos.Y == 7)
        {
            relativelyCorner += 160;
        }


        int inCheck = 0;
        bool checkSituation = check_in_check.kingInCheck(configuration, true, validator);
        if (checkSituation)
        {
            inCheck = 210;
        }

        int countOfSpaceToMove = validator.GetPossibleMoves(kingPos).Count;
        int completeStale = !checkSituation && countOfSpaceToMove == 0 ? -20000 : 0;

        // Average of the two king-step distances, rounded down by integer division. For example,
        // distances 1 and 2 give 1.
        int distanceToRooks = (distance(kingPos, firstRookPos) + distance(kingPos, secondRookPos) ) /2;

        // Paid when either the files or the ranks of the rooks differ by exactly one, even if the
        // rooks are far apart on the other axis.
        int rooksStanding = (abs((int)(firstRookPos.X - secondRookPos.X)) == 1 || abs((int)(firstRookPos.Y - secondRookPos.Y)) == 1) ? 50 : 0; //Stand together

        int rooksNearby = (abs((int)(firstRookPos.X - secondRookPos.X)) == 1 && firstRookPos.Y == secondRookPos.Y ||
            abs((int)(firstRookPos.Y - secondRookPos.Y)) == 1 && firstRookPos.X == secondRookPos.X) ? 50 * (distanceToRooks == 1 ? 1 : 0) : 0; //But 1 square apart or not apart at all

        // With rooks orthogonally adjacent and an average distance of 1, rooksStanding 50 plus
        // rooksNearby 50 minus this 100 nets 0.
        int kingCloseToRook = distanceToRooks == 1 ? -100 : 0;

        return 10*(10-countOfSpaceToMove) + completeStale+relativelyCorner+inCheck + rooksStanding + rooksNearby + distanceToRooks + kingCloseToRook;
    }

    private int abs(int a)
    {
        return a > 0 ? a : -a;
    }

    /// <summary>
    /// King-step distance: the larger of the file and rank differences. For example, (0,0) to (2,5)
    /// is 5.
    /// </summary>
    private int distance(board_2D_position pos1, board_2D_position pos2)
    {
        return Mathf.Max(abs((int)(pos1.X - pos2.X)), abs((int)(pos2.Y - pos1.Y)));
    }

    /// <summary>
    /// Minimax without pruning. White takes the minimum over king moves that do not leave it in
    /// check; black takes the maximum over every move of both rooks. A missing king returns
    /// Int32.MaxValue and fewer than two rooks returns Int32.MinValue, so the side that made the
    /// capture is credited with the extreme value.
    /// </summary>
    private int analyze(board_2D_service configuration, bool whiteSide, chess_move_validator validator, int deep)
    {
        if(deep <= 0)
        {
            return evaluate(configuration, validator);
        }

        if (whiteSide)
        {
            chess_piece whiteKing = configurationPieces(configuration).Where(x => x.type == chess_piece.Types.King).FirstOrDefault();
            int minValue = Int32.MaxValue;
            if (whiteKing == null)
            {
                return minValue;
            }
            board_2D_position kingPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(whiteKing.gameObject));
            foreach (string possibleMove in validator.GetPossibleMoves(kingPos))
            {
                board_2D_position to = new board_2D_position(possibleMove);
                makeMove(configuration, kingPos, to);
                if (check_in_check.kingInCheck(configuration, true, validator))
                {
                    takeBack(configuration);
                    continue;
                }

                minValue = Mathf.Min(analyze(configuration, false, validator, deep - 1), minValue);
                takeBack(configuration);
            }
            return minValue;
        }
        else
        {
            //For black
            var blackRooks = configurationPieces(configuration).Where(x => x.type == chess_piece.Types.Rook);
            int maxValue = Int32.MinValue;
            if (blackRooks.Count() < 2)
            {
                return maxValue;
            }
            foreach (chess_piece rook in blackRooks)
            {
                board_2D_position rookPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(rook.gameObject));

                foreach (string possibleMove in validator.GetPossibleMoves(rookPos))
                {
                    board_2D_position to = new board_2D_position(possibleMove);
                    makeMove(configuration, rookPos, to);
                    maxValue = Mathf.Max(analyze(configuration, true, validator, deep - 1), maxValue);
                    takeBack(configuration);
                }
            }
            return maxValue;
        }
    }
    
}
