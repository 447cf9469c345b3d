/*
 * Chooses a pawn move whose destination no opposing piece can reach afterwards. decide first tries
 * a preferred group of pawns, either the front-most row or the row next to the goal row, and
 * returns the first unattacked move found there. Failing that, it gathers every unattacked pawn
 * move and returns one at random. pieceUnderAttackAfterMove tests each move by playing it with
 * makeMove, asking the validator about every opposing piece, and undoing it with takeBack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Предпочитает ход пешкой, ближайшей к воротам, или пешкой
/// на предпоследней горизонтали, после которого она не под ударом.
/// Если такого хода нет, выбирает случайный ход пешкой,
/// после которого она не под ударом.
/// </summary>
public class soccer_pawn_move : AbstractAnalyzer
{
	[SerializeField]
	private bool preferClosestToGates = false;
	[SerializeField]
	private bool preferPreviousToLastHorizontal = false;

	private void __I_AM_IOS_LINQ_HACK_FUNC()
	{
		var list = new List<int>();
	}

	public override ChessMoveDecision decide(board_2D_service configuration, bool whiteSide, chess_move_validator validator, ChessMoveDecision previousDecision)
	{
		// This is returned as is, with isFinal false, when no unattacked pawn move exists.
		ChessMoveDecision decision = new ChessMoveDecision();
		decision.isFinal = false;
		decision.noMoves = false;
		var currentSidePawnsWithHorizontal = configurationPieces(configuration).Where(piece => piece.type == chess_piece.Types.Pawn && piece.color == (whiteSide ? chess_piece.Colors.White : chess_piece.Colors.Black)).Select(piece => new KeyValuePair<int, chess_piece>((int)(new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(piece.gameObject)).Y), piece)).ToList();
		// Orders pawns by row, ascending for white and descending for black, so pawns nearer their
		// goal row come first.
		currentSidePawnsWithHorizontal.Sort((a, b) => whiteSide ? a.Key.CompareTo(b.Key) : b.Key.CompareTo(a.Key));
		var pawnsListOrdered = new List<chess_piece>();
		if (preferClosestToGates && currentSidePawnsWithHorizontal.Any())
		{
			// Keeps only the pawns on the row nearest the goal (smallest Y for white, largest for
			// black); several pawns may share that row.
			pawnsListOrdered = currentSidePawnsWithHorizontal.Where(pair => (pair.Key == (whiteSide ? currentSidePawnsWithHorizontal.Min(p => p.Key) : currentSidePawnsWithHorizontal.Max(p => p.Key)))).Select(pair => pair.Value).ToList();
		}
		else if (preferPreviousToLastHorizontal)
		{
			// Rows 1 and 6 are one step from the goal rows 0 and 7. When preferClosestToGates is
			// set, this branch is never used.
			pawnsListOrdered = currentSidePawnsWithHorizontal.Where(pair => pair.Key == (whiteSide ? 1 : 6)).Select(pair => pair.Value).ToList();
		}
		foreach (var pawn in pawnsListOrdered)
		{
			var curPawnPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(pawn.gameObject));
			var currentPawnPossibleMoves = piecePossibleMoves(curPawnPos, validator);
			foreach (var targetPos in currentPawnPossibleMoves)
			{
				if (!pieceUnderAttackAfterMove(configuration, whiteSide, curPawnPos, new board_2D_position(targetPos), validator))
				{
					decision.fromPosition = curPawnPos.PosInChessNotation;
					decision.toPosition = targetPos;
					decision.isFinal = true;
					return decision;
				}
			}
		}
		// The fallback adds one entry per unattacked move, so a pawn with more such moves is more
		// likely to be picked.
		var availableMoves = new List<ChessMoveDecision>();
		foreach (var pair in currentSidePawnsWithHorizontal)
		{
			var pawn = pair.Value;
			var curPawnPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(pawn.gameObject));
			var currentPawnPossibleMoves = piecePossibleMoves(curPawnPos, validator);
			foreach (var targetPos in currentPawnPossibleMoves)
			{
				if (!pieceUnderAttackAfterMove(configuration, whiteSide, curPawnPos, new board_2D_position(targetPos), validator))
				{
					var noOneUnderAttack = new ChessMoveDecision();
					noOneUnderAttack.isFinal = true;
					noOneUnderAttack.noMoves = false;
					noOneUnderAttack.fromPosition = curPawnPos.PosInChessNotation;
					noOneUnderAttack.toPosition = targetPos;
					availableMoves.Add(noOneUnderAttack);
				}
			}
		}
		if (availableMoves.Count > 0)
		{
			return availableMoves[UnityEngine.Random.Range(0, availableMoves.Count)];
		}
		return decision;
	}

	/// <summary>
	/// Reports whether any opposing piece can legally move onto the target once the move is played.
	/// takeBack runs on both exits, so the board is restored.
	/// </summary>
	private bool pieceUnderAttackAfterMove(board_2D_service configuration, bool whiteSide, board_2D_position from, board_2D_position to, chess_move_validator validator)
	{
		makeMove(configuration, from, to);
		for (uint i = 0; i < 8; ++i)
		{
			for (uint k = 0; k < 8; ++k)
			{
				if (configuration.GetBoardObjects()[i, k] != null)
				{
					if (configuration.GetBoardObjects()[i, k].GetComponent<chess_piece>().color == (whiteSide ? chess_piece.Colors.Black : chess_piece.Colors.White))
					{
						if (validator.isValid(new board_2D_position(i, k), to))
						{
							takeBack(configuration);
							return true;
						}
					}
				}
			}
		}
		takeBack(configuration);
		return false;
	}
}
