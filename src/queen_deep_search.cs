/*
 * On the black side, chooses a queen move by depth-limited minimax against the pawns. decide tries
 * each queen move and drops any a pawn could answer by taking the queen. It takes at once any move
 * that removes the last pawn, and scores the rest with analyze. analyze alternates a minimizing
 * pawn turn with a maximizing queen turn, making and taking back each move, and at depth 0 calls
 * evaluate. evaluate scores from the pawn count, how near each pawn is to row 0, whether the queen
 * can take it and whether another pawn guards it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class queen_deep_search : AbstractAnalyzer
{
    /// <summary>
    /// Total plies, including the queen's root move. With 2, each queen move scores as the worst
    /// evaluation over all pawn replies.
    /// </summary>
    [SerializeField]
    private int deep = 2;

    /// <summary>
    /// Penalty per remaining pawn; it is also split among the pawns as the guarded-pawn penalty.
    /// </summary>
    private float CAPTURE_BONUS = 5.0f;

    /// <summary>
    /// Base of the per-pawn advance penalty in promotePenalty.
    /// </summary>
    private float PROMOTE_BONUS_BASE = 1.5f;

    public override ChessMoveDecision decide(board_2D_service configuration, bool whiteSide, chess_move_validator validator, ChessMoveDecision previousDecision)
    {
        if (whiteSide)
        {
            return previousDecision;
        }

        List<chess_piece> pieces = configurationPieces(configuration);
        chess_piece queen = pieces
            .Where(p => p.type == chess_piece.Types.Queen)
            .FirstOrDefault();

        if (queen == null)
        {
            return previousDecision;
        }

        board_2D_position queenPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(queen.gameObject));
        
        // The queen's own moves are expanded here rather than in analyze, so the chosen move can
        // be recorded.
        List<string> queenPossibleMoves = validator.GetPossibleMoves(queenPos);

        List<KeyValuePair<ChessMoveDecision, float>> decisions = new List<KeyValuePair<ChessMoveDecision, float>>();

        float max = float.MinValue;
        foreach (string move in queenPossibleMoves)
        {
            board_2D_position moveTo = new board_2D_position(move);
            makeMove(configuration, queenPos, moveTo);

            var pawns
                = configurationPieces(configuration).Where(p => p.type == chess_piece.Types.Pawn);

            //if there no pawns left white won
            if (!pawns.Any())
            {
                takeBack(configuration);
                // Taking the last pawn outranks any score and stops the loop. takeBack has already
                // run, so the break leaves the board restored.
                max = float.MaxValue;
                ChessMoveDecision decision = new ChessMoveDecision();
                decision.isFinal = true;
                decision.noMoves = false;
                decision.fromPosition = queenPos.PosInChessNotation;
                decision.toPosition = move;
                decisions.Add(new KeyValuePair<ChessMoveDecision, float>(decision, max));
                break;
            }

            // The Select is lazy. queenAttacked enumerates it while the move is still on the
            // board, so it sees positions after the queen moved.
            IEnumerable<board_2D_position> pawnsPos = pawns.Select(pawn => new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(pawn.gameObject)));

            //check if queen is possible threatened, if it is dont move
            if (queenAttacked(configuration, moveTo, pawnsPos, validator))
            {
                takeBack(configuration);
                continue;
            }

            // The pawns answer next, so the minimizing branch runs with one ply fewer.
            float assess = analyze(configuration, validator, false, deep - 1);
            // Only strict improvements are added, so a later equal score keeps the earlier move,
            // and the list grows in increasing order.
            if (assess > max)
            {
                ChessMoveDecision decision = new ChessMoveDecision();
                decision.isFinal = true;
                decision.noMoves = false;
                decision.fromPosition = queenPos.PosInChessNotation;
                decision.toPosition = move;
                max = assess;
                decisions.Add(new KeyValuePair<ChessMoveDecision, float>(decision, assess));
            }
            takeBack(configuration);
        }

        // Empty when every queen move was attacked or scored float.MinValue; the incoming decision
        // is then returned.
        if (decisions.Count > 0)
        {
            decisions.Sort((a, b) => a.Value.CompareTo(b.Value));
            KeyValuePair<ChessMoveDecision, float> bestOne = decisions[decisions.Count - 1];
            if (bestOne.Value > float.MinValue)
            {
                // Logs the chosen score to the Unity console.
                Debug.Log(bestOne.Value);
                return bestOne.Key;
            }
        }
        
        return previousDecision;
    }

    /// <summary>
    /// Grows by the base for each row nearer row 0. With base 1.5, row 6 costs 1, row 3 costs
    /// 3.375, row 1 about 7.59, and row 7 about 0.67.
    /// </summary>
    private float promotePenalty(uint pawnY)
    {
        return Mathf.Pow(PROMOTE_BONUS_BASE, 6f - pawnY);
    }
    /// <summary>
    /// Higher is better for the queen. float.MinValue marks a loss: no queen, a pawn on row 0, or a
    /// pawn able to reach row 0 in one move that the queen cannot take. float.MaxValue marks a win
    /// with no pawns.
    /// </summary>
    private float evaluate(board_2D_service configuration, chess_move_validator validator)
    {
        float result = 0;
        List<chess_piece> pieces = configurationPieces(configuration);
        IEnumerable<chess_piece> pawns = pieces
            .Where(p => p.type == chess_piece.Types.Pawn);

        chess_piece queen = pieces
            .Where(p => p.type == chess_piece.Types.Queen)
            .FirstOrDefault();

        if (queen == null)
        {
            return float.MinValue;
        }

        board_2D_position queenPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(queen.gameObject));

        if (!pawns.Any())
        {
            return float.MaxValue;
        }

        // Trace with two pawns: start at -10. A pawn on row 3 subtracts 3.375, which is added back
        // if the queen can take it, and a further 2.5 if another pawn guards it.
        result = -pawns.Count() * CAPTURE_BONUS;

        foreach (chess_piece pawn in pawns)
        {
            board_2D_position pos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(pawn.gameObject));

            if (pos.Y == 0)
            {
                return float.MinValue;
            }

            float pawnPromoteTax = promotePenalty(pos.Y);
            result -= pawnPromoteTax;

            // A pawn the queen can take has its advance penalty cancelled below.
            bool queenCaptured = validator.isValid(queenPos, pos);
            //if queen is not captured and pawn promotes return minimum
            if (validator.isValid(pos, new board_2D_position(pos.X, 0)) && !queenCaptured)
            {
                return float.MinValue;
            }
            
            if (queenCaptured)
            {
                result += pawnPromoteTax;
            }

            if (pawnHelped(configuration, pos))
            {
                result -= CAPTURE_BONUS / pawns.Count();
            }
        }

        return result;
    }
    /// <summary>
    /// True if a pawn stands on either square one row further from row 0 and one column to the
    /// side. Since pawns head toward row 0 here, such a pawn guards this one. On edge columns only
    /// the square inside the board is checked.
    /// </summary>
    private bool pawnHelped(board_2D_service configuration, board_2D_position pawnPos)
    {
        board_2D_position left = pawnPos.X > 0 ? new board_2D_position(pawnPos.X - 1, pawnPos.Y + 1) : null;
        board_2D_position right = pawnPos.X < 7 ? new board_2D_position(pawnPos.X + 1, pawnPos.Y + 1) : null;

        bool helped = false;
        if (left != null && configuration.GetBoardObjectAt(left) != null)
        {
            helped = configuration.GetBoardObjectAt(left).GetComponent<chess_piece>().type == chess_piece.Types.Pawn;
        }
        if (!helped && right != null && configuration.GetBoardObjectAt(right) != null)
        {
            helped = configuration.GetBoardObjectAt(right).GetComponent<chess_piece>().type == chess_piece.Types.Pawn;
        }

        return helped;
    }

    /// <summary>
    /// Minimax below the root. With analyzeQueen false it is the pawns' turn and takes the minimum
    /// over every pawn move; with true it is the queen's turn and takes the maximum. deep counts
    /// the remaining plies, and 0 hands off to evaluate.
    /// </summary>
    private float analyze(board_2D_service configuration, chess_move_validator validator, bool analyzeQueen, int deep)
    {
        if (deep <= 0)
        {
            return evaluate(configuration, validator);
        }

        List<chess_piece> pieces = configurationPieces(configuration);
        chess_piece queen = pieces.Where(p => p.type == chess_piece.Types.Queen).FirstOrDefault();

        if (queen == null)
        {
            return float.MinValue;
        }

        board_2D_position queenPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(queen.gameObject));

        float result = 0;

        if (!analyzeQueen)//minimizing
        {
            //get pawns
            result = float.MaxValue;
            IEnumerable<chess_piece> pawns = pieces.Where(p => p.type == chess_piece.Types.Pawn);

            if (!pawns.Any())
            {
                return float.MinValue;
            }

            // If no pawn has a move, the minimum stays float.MaxValue.
            foreach (chess_piece pawn in pawns)
            {
                board_2D_position pos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(pawn.gameObject));
                //try possible moves: go deeper; make move, analyze, take back

                List<string> pawnPossibleMoves = validator.GetPossibleMoves(pos);

                foreach (string possMove in pawnPossibleMoves)
                {
                    makeMove(configuration, pos, new board_2D_position(possMove));
                    // !analyzeQueen is true here, so each reply is searched as the queen's turn.
                    result = Mathf.Min(result, analyze(configuration, validator, !analyzeQueen, deep - 1));
                    takeBack(configuration);
                }
            }
        }
        else
        {
            // Stays float.MinValue when the queen has no move or every move is attacked.
            result = float.MinValue;
            List<string> queenPossibleMoves = validator.GetPossibleMoves(queenPos);
            foreach (string move in queenPossibleMoves)
            {
                board_2D_position moveTo = new board_2D_position(move);

                makeMove(configuration, queenPos, moveTo);

                var pawns
                    = configurationPieces(configuration).Where(p=> p.type == chess_piece.Types.Pawn);

                //if there no pawns left, white won
                if (!pawns.Any())
                {
                    takeBack(configuration);
                    // Taking the last pawn returns the top score at once, after restoring the
                    // board.
                    return float.MaxValue;
                }

                IEnumerable<board_2D_position> pawnsPos = pawns.Select(pawn => new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(pawn.gameObject)));

                //check if queen is possible threatened, if it is dont move
                if (queenAttacked(configuration, moveTo, pawnsPos, validator))
                {
                    takeBack(configuration);
                    continue;
                }
                
                result = Mathf.Max(result, analyze(configuration,validator,false,deep - 1));
                takeBack(configuration);
            }
        }

        return result;
    }
    /// <summary>
    /// True when the validator accepts a move from any listed pawn onto queenPos, which is occupied
    /// by the queen at the time of the call.
    /// </summary>
    private bool queenAttacked(board_2D_service configuration, board_2D_position queenPos, IEnumerable<board_2D_position> pawnsPositions, chess_move_validator validator)
    {
        foreach (board_2D_position p in pawnsPositions)
        {
            if (validator.isValid(p, queenPos))
                return true;
        }
        return false;
    }
}
