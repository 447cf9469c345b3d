/*
 * Looks for a pawn of the side to move that can step onto a goal row, and returns a final
 * SOCCER_PROMOTE decision for the first one found in enumeration order. Otherwise it returns a
 * non-final decision with no move. Pawns on row 1 are checked for moves to row 0 and pawns on row
 * 6 for moves to row 7, whatever their colour. promotion picks the target square among that pawn's
 * moves.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Старающийся забить гол, если есть такая возможность
/// </summary>
public class soccer_pawn_scores : AbstractAnalyzer
{
	private void __I_AM_IOS_LINQ_HACK_FUNC()
	{
		var list = new List<int>();
	}

	public override ChessMoveDecision decide(board_2D_service configuration, bool whiteSide, chess_move_validator validator, ChessMoveDecision previousDecision)
	{
		ChessMoveDecision decision = new ChessMoveDecision();
		decision.isFinal = false;
		decision.noMoves = false;
		var currentSidePawns = configurationPieces(configuration).Where(piece => piece.color == (whiteSide ? chess_piece.Colors.White : chess_piece.Colors.Black) && piece.type == chess_piece.Types.Pawn);
		foreach (var pawn in currentSidePawns)
		{
			var pawnPosition = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(pawn.gameObject));
			var pawnMoves = piecePossibleMoves(pawnPosition, validator);
			if (pawnPosition.Y == 1)
			{
				var promotePosition = new board_2D_position(pawnPosition.X, pawnPosition.Y);
				if (promotion(configuration, 0, ref promotePosition, pawnMoves))
				{
					decision.skipNextMove = true;
					decision.gameState = ChessMoveDecision.GameState.SOCCER_PROMOTE;
					// Row 0 is reported as -1 and row 7 as 8, one step past the board edge.
					decision.soccerPromotedPawnY = -1;
					decision.fromPosition = pawnPosition.PosInChessNotation;
					decision.toPosition = promotePosition.PosInChessNotation;
					decision.isFinal = true;
					return decision;
				}
			}
			if (pawnPosition.Y == 6)
			{
				var promotePosition = new board_2D_position(pawnPosition.X, pawnPosition.Y);
				if (promotion(configuration, 7, ref promotePosition, pawnMoves))
				{
					decision.skipNextMove = true;
					decision.gameState = ChessMoveDecision.GameState.SOCCER_PROMOTE;
					decision.soccerPromotedPawnY = 8;
					decision.fromPosition = pawnPosition.PosInChessNotation;
					decision.toPosition = promotePosition.PosInChessNotation;
					decision.isFinal = true;
					return decision;
				}
			}
		}
		return decision;
	}

	/// <summary>
	/// Returns whether any move reaches the given row, and sets toPos to the first such target
	/// holding a piece, or else the last one seen. Example: targets (2,0) empty, (3,0) occupied and
	/// (4,0) empty give (3,0). When nothing matches, toPos keeps the pawn's own square.
	/// </summary>
	private bool promotion(board_2D_service configuration, uint horizontal, ref board_2D_position toPos, List<string> pawnMoves)
	{
		bool promotionIsPossible = false;
		bool promotionWithCaptureIsPossible = false;
		foreach (var pawnMove in pawnMoves)
		{
			var promoteTarget = new board_2D_position(pawnMove);
			if (promoteTarget.Y == horizontal)
			{
				promotionIsPossible = true;
				if (!promotionWithCaptureIsPossible)
				{
					toPos = promoteTarget;
					if (configuration.GetChessPieceAt(promoteTarget))
					{
						promotionWithCaptureIsPossible = true;
					}
				}
			}
		}
		return promotionIsPossible;
	}
}
