/*
 * Chooses a direct capture for a queen chasing pawns. It acts when the lowest-Y pawn is below
 * activateHorizontal and a queen exists. It then returns the first pawn on that lowest row that
 * the queen can legally reach without any pawn then being able to move onto its square. Otherwise
 * it returns the previous decision.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class pursuit_leading_pawns : AbstractAnalyzer
{
    [SerializeField] private int activateHorizontal = 4;
    
    // Метод, делающий анализ позиции на доске и принимающий решение о лучшем ходе
    public override ChessMoveDecision decide(board_2D_service configuration, bool whiteSide, chess_move_validator validator, ChessMoveDecision previousDecision)
    {
        // Решением по умолчанию является использованная ранее очередь для переключения по нескольким решениям
        ChessMoveDecision result = previousDecision;
        // Получение всех фигур с одной стороны
        List<chess_piece> pieces = configurationPieces(configuration);

        // Выбор первой фигуры из списка
        chess_piece queen = pieces.Where(p => p.type == chess_piece.Types.Queen).FirstOrDefault();
        List<chess_piece> allPawns = pieces.Where(p => p.type == chess_piece.Types.Pawn).ToList();
        // Pawns are sorted by Y ascending, so the first one has the smallest row and sets which
        // row counts as leading.
        allPawns.Sort((chess_piece a, chess_piece b) => { return new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(a.gameObject)).Y.CompareTo(new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(b.gameObject)).Y); });
        chess_piece nearestPawn = allPawns.FirstOrDefault();
        
        // No pawns means nothing to chase, and the previous decision is returned untouched.
        if (nearestPawn == null)
            return result;
        board_2D_position firstPawnPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(nearestPawn.gameObject));
        
        // With activateHorizontal at 4, the queen acts once any pawn stands at Y 3 or lower.
        bool activate = firstPawnPos.Y < activateHorizontal && queen != null;
        if (activate)
        {
            IEnumerable<chess_piece> leadingPawns = allPawns.Where(p => new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(p.gameObject)).Y == firstPawnPos.Y);
            board_2D_position queenPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(queen.gameObject));
            foreach (chess_piece leadingPawn in leadingPawns)
            {
                board_2D_position leadingPawnPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(leadingPawn.gameObject));

                // The first safe capture in pawn order wins and returns at once, so later pawns on
                // the row are not checked.
                if (validator.isValid(queenPos, leadingPawnPos) && !checkQueenCaptured(configuration, queenPos, leadingPawnPos, validator))
                {
                    result.isFinal = true;
                    result.noMoves = false;
                    result.fromPosition = queenPos.PosInChessNotation;
                    result.toPosition = leadingPawnPos.PosInChessNotation;
                    return result;
                }
            }   
        }
        
        return result;
    }

    /// <summary>
    /// Makes the queen's move on the board and checks whether any pawn could then legally move onto
    /// the new square. takeBack runs before either return, so the board is left as it was.
    /// </summary>
    bool checkQueenCaptured(board_2D_service configuration, board_2D_position queenPos, board_2D_position newPos, chess_move_validator validator)
    {
        makeMove(configuration, queenPos, newPos);

        IEnumerable<chess_piece> pawns = configurationPieces(configuration).Where(p => p.type == chess_piece.Types.Pawn);
        foreach (chess_piece pawn in pawns)
        {
            board_2D_position pawnPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(pawn.gameObject));
            if (validator.isValid(pawnPos, newPos))
            {
                takeBack(configuration);
                return true;
            }
        }

        takeBack(configuration);
        return false;
    }
}
