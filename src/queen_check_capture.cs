/*
 * For the black side, looks for a pawn the queen can take, searching analysisDeep plies with turns
 * alternating. queenCapturesPawnSafely recurses with a falling depth. On even depths it is the
 * queen's turn: it tries every capture, keeps those whose deeper result has safe set, and picks
 * one at random. On odd depths it is the pawns' turn: the line fails if a pawn attacks the queen
 * or if any pawn reply leads to a failing result. decide copies the chosen capture square into the
 * incoming decision.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class queen_check_capture : AbstractAnalyzer
{
    /// <summary>
    /// One level's result: safe tells whether the line holds for the queen, and queenMoveTo is the
    /// capture square picked on an even depth.
    /// </summary>
    class Deepening
    {
        public bool safe;

        public bool capture;

        public board_2D_position queenMoveTo;
    }

    /// <summary>
    /// Plies searched. Only the even-depth branch sets queenMoveTo, so decide changes the decision
    /// only when this is even and above zero. With 2, the queen tries each capture, then only the
    /// attack check at depth 1 matters, since depth 0 always sets safe.
    /// </summary>
    [SerializeField]
    private int analysisDeep = 2;

    private void Start()
    {
        // Reseeds Unity's generator from a Guid hash; the even-depth branch draws from it to
        // choose among candidate captures.
        UnityEngine.Random.seed = UnityEngine.Random.Range(0, Guid.NewGuid().GetHashCode());
    }

    public override ChessMoveDecision decide(
        board_2D_service configuration,
        bool whiteSide,
        chess_move_validator validator,
        ChessMoveDecision previousDecision)
    {
        if (whiteSide)
        {
            return previousDecision;
        }

        Deepening dep = queenCapturesPawnSafely(configuration, validator, analysisDeep);
        // The decision is edited in place. A queenMoveTo is set only after a queen was found, so
        // queenPosition has a queen to read.
        if (dep.safe && dep.queenMoveTo != null)
        {
            previousDecision.noMoves = false;
            previousDecision.isFinal = true;
            previousDecision.fromPosition = queenPosition(configuration).PosInChessNotation;
            previousDecision.toPosition = dep.queenMoveTo.PosInChessNotation;
        }

        return previousDecision;
    }

    private board_2D_position queenPosition(board_2D_service configuration)
    {
        chess_piece queen = configurationPieces(configuration)
            .Where(piece => piece.type == chess_piece.Types.Queen)
            .FirstOrDefault();
        return new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(queen.gameObject));
    }

    private Deepening queenCapturesPawnSafely(board_2D_service configuration, chess_move_validator validator, int deep)
    {
        List<chess_piece> pieces = configurationPieces(configuration);
        chess_piece queen = pieces
            .Where(piece => piece.type == chess_piece.Types.Queen)
            .FirstOrDefault();
        IEnumerable<chess_piece> pawns = pieces
            .Where(piece => piece.type == chess_piece.Types.Pawn);

        Deepening dep = new Deepening();
        
        if (queen == null)
        {
            dep.safe = false;
            return dep;
        }
        // Running out of pawns or depth ends the line with safe set; a missing queen ends it
        // without.
        if (!pawns.Any() || deep == 0)
        {
            dep.safe = true;
            return dep;
        }

        board_2D_position qPos = queenPosition(configuration);

        // Odd depths are the pawns' turn and even depths the queen's, counting down from
        // analysisDeep.
        if (deep % 2 != 0)
        {
            //checking if the queen is possibly capturable
            foreach (chess_piece pawn in pawns)
            {
                board_2D_position pawnPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(pawn.gameObject));
                if (validator.isValid(pawnPos, qPos))
                {
                    Deepening deepening = new Deepening();
                    deepening.safe = false;
                    return deepening;
                }
            }

            //deepening if moving the queen is safe
            foreach (chess_piece pawn in pawns)
            {
                board_2D_position pawnPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(pawn.gameObject));
                List<string> pawnMoves = piecePossibleMoves(pawnPos, validator);
                if (pawnMoves.Count < 1) continue;

                foreach (string move in pawnMoves)
                {
                    makeMove(configuration, pawnPos, new board_2D_position(move));
                    Deepening deepening = queenCapturesPawnSafely(configuration,validator,deep - 1);
                    takeBack(configuration);
                    // A single pawn reply that defeats the queen fails the whole position. The
                    // board was already restored before returning.
                    if (!deepening.safe)
                        return deepening;
                }
            }

            // This fresh result carries no queenMoveTo, so capture squares found deeper are not
            // passed up through this level.
            return new Deepening {safe = true};
        }
        else
        {
            List<Deepening> deepenings = new List<Deepening>();
            foreach (chess_piece pawn in pawns)
            {
                board_2D_position pawnPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(pawn.gameObject));
                //if queen could capture a pawn, try to do it and go deeper
                if (validator.isValid(qPos, pawnPos))
                {
                    // The capture is made before recursing, so the pawns' turn sees the board
                    // without the taken pawn.
                    makeMove(configuration, qPos, pawnPos);
                    
                    Deepening deep1 = queenCapturesPawnSafely(configuration, validator, deep - 1);
                    takeBack(configuration);
                    if(!deep1.safe)continue;
                    deep1.capture = true;
                    deep1.queenMoveTo = pawnPos;
                    deepenings.Add(deep1);
                }
            }

            //if queen could safely capture some pawns, do it
            if (deepenings.Count > 0)
            {
                // Integer Random.Range excludes the upper bound; with 3 candidates the index is 0,
                // 1 or 2.
                return deepenings[UnityEngine.Random.Range(0, deepenings.Count)];
            }else
            {
                dep.safe = false;
                dep.capture = false;
                return dep;
            }
        }
    }
}
