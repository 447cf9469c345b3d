/*
 * Chooses a pawn move by a small minimax search in which all pawns, of either colour, act as one
 * side and the queen acts as the other. decide tries every move of every pawn and scores each
 * resulting board with analyzeScore, starting on the queen's reply. It returns the highest-scoring
 * move, or sometimes a random move from near the top. analyzeScore maximises over pawn moves on
 * even depths and minimises over queen moves on odd depths, ending in evaluate, which rewards
 * pawns with higher Y, supported pawns and queen-safe pawns and penalises missing ones. All
 * lookahead is played on the shared board with makeMove and undone with takeBack.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using ExtensionMethods;

public class pawn_group_move : AbstractAnalyzer
{
    /// <summary>
    /// Static, so it is shared by every instance; the first best move played clears it.
    /// </summary>
    public static bool firstMove = true;
    /// <summary>
    /// Search depth. decide makes it odd before use, so 2 becomes 1 and 3 stays 3, and the search
    /// always starts on a queen move.
    /// </summary>
    [SerializeField]
    int moveDeepAnalysis = 2;
    /// <summary>
    /// Weight per missing pawn below eight in evaluate, and the amount subtracted when a queen move
    /// lands on an occupied square.
    /// </summary>
    [SerializeField]
    float capturePenalty = 1f;
    /// <summary>
    /// When set, the analyzer returns the previous decision for the white side without searching.
    /// </summary>
    [SerializeField]
    bool skipWhite = true;
    /// <summary>
    /// Used twice: as the cut-off for the score-gap ratio, and as the fraction of the sorted move
    /// list from which a random move is drawn.
    /// </summary>
    [SerializeField]
    float randomThreshold = 0.85f;
    /// <summary>
    /// A random choice is allowed only while the total piece count is greater than this.
    /// </summary>
    [SerializeField]
    int allFiguresNumberToOffRandom = 5;

    void __I_AM_IOS_LINQ_HACK_FUNC()
    {
        List<int> list = new List<int>();
    }

    public override ChessMoveDecision decide(board_2D_service configuration, bool whiteSide, chess_move_validator validator, ChessMoveDecision previousDecision)
    {
        ChessMoveDecision retval = previousDecision;

        if (whiteSide && skipWhite)
            return retval;

        var configPieces = AbstractAnalyzer.configurationPieces(configuration);
        // Pawns of both colours are included; there is no colour filter here.
        var pawns = configPieces.Where(p => p.type == chess_piece.Types.Pawn);

        if (!pawns.Any())
            return retval;

        var queen = configPieces.Where(p => p.type == chess_piece.Types.Queen).FirstOrDefault();

        if (queen == null)
            return retval;

        var queenPosition = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(queen.gameObject));
        var moves = new List<KeyValuePair<ChessMoveDecision, float>>();

        foreach (var pawn in pawns)
        {
            var pawnPosition = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(pawn.gameObject));
            // Any pawn with Y above 5 aborts the whole search and leaves the previous decision as
            // it was.
            if (pawnPosition.Y > 5)
                return retval;

            //validator on pawn from queen is actualy dead position
            if (validator.isValid(pawnPosition, queenPosition))
                return retval;

            //find all possible moves for pawn
            var moveVariances = validator.GetPossibleMoves(pawnPosition);
            foreach (var variance in moveVariances)
            {
                makeMove(configuration, pawnPosition, new board_2D_position(variance));
                // Each move is scored after it is made, at an odd depth, so analyzeScore begins
                // with the queen's reply.
                float cacheValues = analyzeScore(configuration, validator, (moveDeepAnalysis % 2 == 0 ? moveDeepAnalysis - 1: moveDeepAnalysis));
                takeBack(configuration);
                ChessMoveDecision d = new ChessMoveDecision();
                d.isFinal = true;
                d.noMoves = false;
                d.fromPosition = pawnPosition.PosInChessNotation;
                d.toPosition = variance;
                moves.Add(new KeyValuePair<ChessMoveDecision, float>(d, cacheValues));
            }
        }
            

        if (moves.Count > 0)
        {
            // Sorted by ascending score, so the best move is last and the worst is first.
            moves.Sort((a, b) => a.Value.CompareTo(b.Value));
            var maxMove = moves[moves.Count - 1];
            var minMove = moves[0];

            //add some randomness
            if (moves.Count > 2 && allFiguresNumberToOffRandom < configPieces.Count() && !firstMove)
            {
                var nextMove = moves[moves.Count - 2];
                // The gap between the best and second-best scores as a share of the whole score
                // range. Example: scores 2, 8, 10 give (10 - 8) / (10 - 2) = 0.25. If every score
                // is equal, this is 0/0, or NaN, which fails the comparison below and falls
                // through to the best move.
                float err = (maxMove.Value - nextMove.Value) / (maxMove.Value - minMove.Value); //[0, 1]
                if (err < randomThreshold)
                {
                    Debug.Log("Threshold: " + err.ToString());
                    // Draws from the top of the sorted list. With 10 moves and a threshold of 0.85
                    // the lower bound is 8, and the int Range excludes 10, so index 8 or 9 is
                    // returned. This return leaves firstMove as it is.
                    int rIndex = UnityEngine.Random.Range((int)((float)moves.Count * randomThreshold), moves.Count);
                    Debug.Log("Index: " + rIndex.ToString() + " of " + moves.Count.ToString());
                    return moves[rIndex].Key;
                }    
            }

            firstMove = false;
            Debug.Log("Function: " + maxMove.Value.ToString());
            return maxMove.Key;
        }

        return retval;
    }


    /// <summary>
    /// True when either square at Y - 1 and one step to the side in X holds a pawn of any colour. X
    /// is bounds-checked against 0 and 7.
    /// </summary>
    bool pawnHelped(board_2D_service configuration, board_2D_position pos)
    {
        //find position in two from problem
        GameObject helpPawn = pos.X > 0 ?  configuration.GetBoardObject(pos.X - 1, pos.Y - 1) : null;
        GameObject helpPawn2 = pos.X < 7 ? configuration.GetBoardObject(pos.X + 1, pos.Y - 1) : null;

        if (helpPawn != null && helpPawn.GetComponent<chess_piece>().type == chess_piece.Types.Pawn)
            return true;

        if (helpPawn2 != null && helpPawn2.GetComponent<chess_piece>().type == chess_piece.Types.Pawn)
            return true;

        return false;
    }

    float promoteBonus(board_2D_position pos)
    {
        return (float)pos.Y;
    }

    /// <summary>
    /// Static board score: capturePenalty times (pawn count minus 8), plus for each pawn its Y. A
    /// pawn adds half its Y again if pawnHelped. It adds its Y once more if the queen cannot reach
    /// it and stands more than three X steps away. Example: 7 pawns with penalty 1 start at -1; a
    /// helped pawn at Y 4 with an out-of-reach queen five steps off adds 4 + 2 + 4 = 10.
    /// </summary>
    float evaluate(board_2D_service configuration, chess_move_validator validator)
    {
        var configPieces = AbstractAnalyzer.configurationPieces(configuration);
        var pawns = configPieces.Where(p => p.type == chess_piece.Types.Pawn);

        var queen = configPieces.Where(p => p.type == chess_piece.Types.Queen).FirstOrDefault();

        // A null queen position simply skips the queen-safety bonus below.
        var queenPosition = queen != null ? new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(queen.gameObject)) : null;

        float retval = capturePenalty * (pawns.Count() - 8); //negative evauate for less pawns
        foreach (var pawn in pawns)
        {
            var pawnPosition = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(pawn.gameObject));
            var promote = promoteBonus(pawnPosition);
            retval += promote;
        
            if (pawnHelped(configuration, pawnPosition))
                retval += promote / 2;

            //pawn blocked queen
            if (queenPosition != null &&
                !validator.isValid(queenPosition, pawnPosition) &&
                Mathf.Abs((int)queenPosition.X - (int)pawnPosition.X) > 3)
                retval += promote;
        }
        return retval;//evaluate based on active pawns configuration
    }

    /// <summary>
    /// Returns 0 when the pawns or the queen are missing. With no legal moves, the even branch
    /// returns float.MinValue and the odd branch returns float.MaxValue, the starting values of its
    /// max and min.
    /// </summary>
    float analyzeScore(board_2D_service configuration, chess_move_validator validator, int deep)
    {
        if (deep <= 0)
            return evaluate(configuration, validator);

        var configPieces = AbstractAnalyzer.configurationPieces(configuration);
        var pawns = configPieces.Where(p => p.type == chess_piece.Types.Pawn);

        if (!pawns.Any())
            return 0;

        var queen = configPieces.Where(p => p.type == chess_piece.Types.Queen).FirstOrDefault();
        if (queen == null)
            return 0;

        var queenPosition = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(queen.gameObject));

        float retval = float.MinValue;
        float retvalMin = float.MaxValue;

        // Even depth: the pawn side moves, and the score is the maximum over every pawn move.
        if (deep % 2 == 0)
        {
            foreach (var pawn in pawns)
            {
                var pawnPosition = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(pawn.gameObject));
                var moveVariances = validator.GetPossibleMoves(pawnPosition);
                foreach (var variance in moveVariances)
                {
                    makeMove(configuration, pawnPosition, new board_2D_position(variance));
                    retval = Mathf.Max(retval, analyzeScore(configuration, validator, deep - 1));
                    takeBack(configuration);
                }
            }
      
            return retval;
        }
        else
        {
            var moveVariances = validator.GetPossibleMoves(queenPosition);
            foreach (var variance in moveVariances)
            {
                var destination = new board_2D_position(variance);
                float active = 0;
                if (configuration.GetBoardObjectAt(destination) != null)// move and caputre
                    active -= capturePenalty;
                makeMove(configuration, queenPosition, destination);
                // Queen moves that leave her capturable by a pawn are dropped from the minimum
                // entirely rather than scored.
                if (checkQueenCaptured(configuration, validator)) //this is target coordinat, so queen was capture
                {
                    takeBack(configuration);
                    continue;
                }

                // A capture makes active negative, lowering the score so the minimising queen side
                // favours captures.
                retvalMin = Mathf.Min(retvalMin, active + analyzeScore(configuration, validator, deep - 1));
                takeBack(configuration);
            }
            return retvalMin;
        }
            
    }

    /// <summary>
    /// True when there is no queen on the board or any pawn can move onto the queen's square; false
    /// when there are no pawns.
    /// </summary>
    bool checkQueenCaptured(board_2D_service configuration, chess_move_validator validator)
    {
        var configPieces = AbstractAnalyzer.configurationPieces(configuration);
        var pawns = configPieces.Where(p => p.type == chess_piece.Types.Pawn);

        if (!pawns.Any())
            return false;

        var queen = configPieces.Where(p => p.type == chess_piece.Types.Queen).FirstOrDefault();
        if (queen == null)
            return true;

        var queenPosition = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(queen.gameObject));
        foreach (var pawn in pawns)
        {
            var pawnPosition = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(pawn.gameObject));
            if (validator.isValid(pawnPosition, queenPosition))
                return true;
        }
        return false;
    }

}
