/*
 * Reports the game as over when one colour has no pieces left and as in progress otherwise. It
 * does this by editing and returning the decision it was given rather than building a new one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Проверяет, не завершена ли партия: у одной из сторон
/// не осталось фигур на доске
/// </summary>
public class soccer_warmup_end : AbstractAnalyzer
{
	private void __I_AM_IOS_LINQ_HACK_FUNC()
	{
		var list = new List<int>();
	}

	public override ChessMoveDecision decide(board_2D_service configuration, bool whiteSide, chess_move_validator validator, ChessMoveDecision previousDecision)
	{
		// previousDecision must not be null; setting PROCESS first means a board where both
		// colours still have pieces always returns that state.
		previousDecision.gameState = ChessMoveDecision.GameState.PROCESS;
		var whitePieces = configurationPieces(configuration).Where(piece => piece.color == chess_piece.Colors.White);
		var blackPieces = configurationPieces(configuration).Where(piece => piece.color == chess_piece.Colors.Black);
		var whitePawns = configurationPieces(configuration).Where(piece => (piece.color == chess_piece.Colors.White) && (piece.type == chess_piece.Types.Pawn));
		bool allInFinalWhite = whitePawns.Any();
		foreach (var pawn in whitePawns)
		{
			var pawnPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(pawn.gameObject));
			if (pawnPos.Y == 0 || pawnPos.Y == 7)
			{
				if (pawnPos.X > 0 && pawnPos.X < 7)
				{
					allInFinalWhite = false;
					break;
				}
			}
			allInFinalWhite = allInFinalWhite && !(piecePossibleMoves(pawnPos, validator).Any());
		}
		var blackPawns = configurationPieces(configuration).Where(piece => (piece.color == chess_piece.Colors.Black) && (piece.type == chess_piece.Types.Pawn));
		bool allInFinalBlack = blackPawns.Any();
		foreach (var pawn in blackPawns)
		{
			var pawnPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(pawn.gameObject));
			if (pawnPos.Y == 0 || pawnPos.Y == 7)
			{
				if (pawnPos.X > 0 && pawnPos.X < 7)
				{
					allInFinalBlack = false;
					break;
				}
			}
			allInFinalBlack = allInFinalBlack && !(piecePossibleMoves(pawnPos, validator).Any());
		}
		// White is checked first, so a board with no pieces at all reports MATE_TO_WHITE, with
		// noMoves and isFinal set.
		if (!whitePieces.Any())
		{
			previousDecision.gameState = ChessMoveDecision.GameState.MATE_TO_WHITE;
			previousDecision.noMoves = true;
			previousDecision.isFinal = true;
		}
		else if (!blackPieces.Any())
		{
			previousDecision.gameState = ChessMoveDecision.GameState.MATE_TO_BLACK;
			previousDecision.noMoves = true;
			previousDecision.isFinal = true;
		}
		return previousDecision;
	}
}
