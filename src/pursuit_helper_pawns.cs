/*
 * Chooses a move for a queen chasing a group of pawns. It acts once the lowest-Y pawn is below
 * activateHorizontal and a queen exists, and then considers every pawn on that lowest row. First
 * it tries to have the queen take a pawn that sits diagonally one row higher than a leading pawn,
 * if the square is reachable and no pawn could then take the queen there. Failing that, it plays
 * out each safe queen move and each reply of the leading pawn on the board, counting how many such
 * captures open up. Every makeMove is paired with a takeBack, so each trial is undone before
 * decide returns.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class pursuit_helper_pawns : AbstractAnalyzer
{
    [SerializeField] private int activateHorizontal = 4;
    [SerializeField] private int intermediateCaptureReward;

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
        // Sorting by Y ascending puts the smallest row first; pawns at Y 5, 2 and 3 sort as 2, 3,
        // 5, and nearestPawn is the one at Y 2.
        allPawns.Sort((chess_piece a, chess_piece b) => { return new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(a.gameObject)).Y.CompareTo(new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(b.gameObject)).Y); });
        chess_piece nearestPawn = allPawns.FirstOrDefault();
        
        // With no pawns there is nothing to chase, so the earlier decision comes back as it is.
        if (nearestPawn == null)
            return result;
        board_2D_position firstPawnPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(nearestPawn.gameObject));
        
        // With the default activateHorizontal of 4, the queen acts only once some pawn stands at Y
        // 3 or lower.
        bool activate = firstPawnPos.Y < activateHorizontal && queen != null;
        if (activate)
        {
            // Several pawns can share the lowest row, and each is tried in turn as the leading
            // pawn.
            IEnumerable<chess_piece> leadingPawns = allPawns.Where(p => new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(p.gameObject)).Y == firstPawnPos.Y);
            board_2D_position queenPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(queen.gameObject));
            foreach (chess_piece leadingPawn in leadingPawns)
            {
                board_2D_position leadingPawnPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(leadingPawn.gameObject));

                List<board_2D_position> helperPawnPositions = findHelperPawn(configuration, leadingPawnPos);
                List<KeyValuePair<ChessMoveDecision, uint>> progressDecisionsAndLeadingPawnPos = new List<KeyValuePair<ChessMoveDecision, uint>>();
                // A helper square is kept only if the queen can legally reach it and no pawn could
                // then move onto it to take the queen.
                foreach (board_2D_position helperPawnPosition in helperPawnPositions)
                    if (validator.isValid(queenPos, helperPawnPosition) && !checkQueenCaptured(configuration, queenPos, helperPawnPosition, validator))
                    {
                        ChessMoveDecision decision = new ChessMoveDecision();
                        decision.isFinal = true;
                        decision.noMoves = false;
                        decision.fromPosition = queenPos.PosInChessNotation;
                        decision.toPosition = helperPawnPosition.PosInChessNotation;
                        progressDecisionsAndLeadingPawnPos.Add(new KeyValuePair<ChessMoveDecision, uint>(decision, helperPawnPosition.Y));
                    }
                    
                if (progressDecisionsAndLeadingPawnPos.Count > 0)
                {
                    // The first candidate after sorting by Y is returned at once, which skips the
                    // remaining leading pawns and the scoring pass below.
                    progressDecisionsAndLeadingPawnPos.Sort((KeyValuePair<ChessMoveDecision, uint> a, KeyValuePair<ChessMoveDecision, uint> b) => { return a.Value.CompareTo(b.Value); });
                    return progressDecisionsAndLeadingPawnPos[0].Key;
                }
            }   
                     
            {
            // The scoring pass runs only when no leading pawn offered a safe helper capture. The
            // best score starts at int.MinValue, but a move is adopted only with a positive
            // reward.
            int bestDecisionCapturePawnValue = int.MinValue;
            foreach (chess_piece leadingPawn in leadingPawns)
            {
                board_2D_position leadingPawnPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(leadingPawn.gameObject));
                
                List<string> queenPossibleMoves = piecePossibleMoves(queenPos, validator);
                foreach (string queenPossibleMove in queenPossibleMoves)
                {
                    if (checkQueenCaptured(configuration, queenPos, new board_2D_position(queenPossibleMove), validator))
                        continue;
                    board_2D_position queenNewPos = new board_2D_position(queenPossibleMove);
                    int captureReward = 0;
                    // Landing on a pawn earns intermediateCaptureReward up front; the square is
                    // read before makeMove changes it.
                    if (configuration.GetBoardObjectAt(queenNewPos) != null && configuration.GetBoardObjectAt(queenNewPos).GetComponent<chess_piece>().type == chess_piece.Types.Pawn)
                        captureReward = intermediateCaptureReward;
                    // Перемещение фигуры на пробную позицию пользователя
                    makeMove(configuration, queenPos, new board_2D_position(queenPossibleMove));

                    // Helper squares are looked up after the queen's trial move, so they reflect
                    // the board with the queen on its new square.
                    List<board_2D_position> helperPawnPositions = findHelperPawn(configuration, leadingPawnPos);
                    {
                        // If the queen now stands on the leading pawn's square, that pawn has no
                        // replies to try, and only the capture reward counts.
                        List<string> leadingPawnPossibleMoves = queenNewPos.PosInChessNotation == leadingPawnPos.PosInChessNotation ? new List<string>() : piecePossibleMoves(leadingPawnPos, validator);
                        foreach (string leadingPawnPossibleMove in leadingPawnPossibleMoves)
                        {
                            // Replies that reach Y 0 are skipped and add nothing to the score.
                            if (new board_2D_position(leadingPawnPossibleMove).Y == 0)
                                continue;
                            // Перемещение фигуры на пробную позицию пользователя
                            makeMove(configuration, leadingPawnPos, new board_2D_position(leadingPawnPossibleMove));
                            // Each safe helper capture still open after a reply adds 1; with no
                            // capture reward and two replies that each leave one such capture, the
                            // move scores 2.
                            foreach (board_2D_position helperPawnPosition in helperPawnPositions)
                                if (validator.isValid(queenNewPos, helperPawnPosition) && !checkQueenCaptured(configuration, queenNewPos, helperPawnPosition, validator))
                                    captureReward += 1;
                            // Undoing the reply lets the next one start from the position where
                            // only the queen has moved.
                            takeBack(configuration);
                        }
                    }

                    // Undoing the queen's trial move restores the board before the next candidate
                    // is scored.
                    takeBack(configuration);
                    
                    // Strictly greater keeps the earliest move among equal scores, and a total of
                    // 0 never replaces the earlier decision.
                    if (captureReward > 0 && captureReward > bestDecisionCapturePawnValue)
                    {
                        bestDecisionCapturePawnValue = captureReward;
                        result.isFinal = true;
                        result.noMoves = false;
                        result.fromPosition = queenPos.PosInChessNotation;
                        result.toPosition = queenPossibleMove;
                    }
                }
            }
            }
        }
        
        return result;
    }
    
    /// <summary>
    /// Returns the squares diagonally one row higher in Y than the leading pawn that hold a pawn. A
    /// pawn at X 3, Y 2 checks X 2 and X 4 at Y 3, and at X 0 only the right square is checked.
    /// </summary>
    List<board_2D_position> findHelperPawn(board_2D_service configuration, board_2D_position leadingPawnPos)
    {
        List<board_2D_position> result = new List<board_2D_position>();
        
        // Определение координат клеток, где должны находиться вспомогательные пешки
        board_2D_position leftCornerPawnCell = leadingPawnPos.X > 0? new board_2D_position(leadingPawnPos.X - 1, leadingPawnPos.Y + 1): null;
        board_2D_position rightCornerPawnCell = leadingPawnPos.X < 7? new board_2D_position(leadingPawnPos.X + 1, leadingPawnPos.Y + 1): null;

        // Получение ссылок на объекты вспомогательных фигур
		if (leftCornerPawnCell != null && configuration.GetBoardObjectAt(leftCornerPawnCell) != null 
            && configuration.GetBoardObjectAt(leftCornerPawnCell).GetComponent<chess_piece>().type == chess_piece.Types.Pawn)
            result.Add(leftCornerPawnCell);
		if (rightCornerPawnCell != null && configuration.GetBoardObjectAt(rightCornerPawnCell) != null 
            && configuration.GetBoardObjectAt(rightCornerPawnCell).GetComponent<chess_piece>().type == chess_piece.Types.Pawn)
			result.Add(rightCornerPawnCell);
            
        return result;
    }
    
    /// <summary>
    /// Plays the queen's move on the board and reports whether any pawn could then legally move
    /// onto the queen's new square. The move is taken back on both return paths.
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
