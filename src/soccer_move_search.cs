/*
 * Picks a move for the side to move by trying every king and pawn move, scoring each with a
 * fixed-depth minimax over a weighted position evaluation, and returning the best one. For each
 * root move, decide calls makeMove, scores the resulting board with analyze, and then calls
 * takeBack so the next candidate starts from the same board. analyze recurses down to evaluate,
 * which calls kingBonus and pawnHelped. moves_counter, goals_difference and firstMove are static
 * and shared by every instance. Early in a game with many pieces on the board, the result may be a
 * random pick among the higher-scoring moves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Выбирает ход перебором вариантов (минимакс) на заданную глубину
/// с оценкой позиции. Пока фигур на доске много, в первые ходы
/// может выбрать случайный ход из лучших.
/// </summary>
public class soccer_move_search : AbstractAnalyzer
{
	/// <summary>
	/// Scale factor applied to every score term; at 1 it leaves the terms unchanged, and kingBonus
	/// multiplies it by 10000 when no path is found.
	/// </summary>
	private const float penaltyMeasure = 1;
	/// <summary>
	/// Shared by all instances; decide adds the root move's own goal to it before the search, and
	/// only reset sets it.
	/// </summary>
	public static int goals_difference = 0;
	/// <summary>
	/// Counts decide calls across all instances; decide halves it with integer division before
	/// comparing with numberOfRandomMoves, and only reset clears it.
	/// </summary>
	private static int moves_counter = 0;

	[SerializeField]
	private int searchDeep = 2;
	[SerializeField]
	private float bonusHelpedPawns = 1;
	[SerializeField]
	private float bonusPromotePawn = 1;
	[SerializeField]
	private float bonusGoal = 2;
	[SerializeField]
	private float bonusCapture = 2;
	[SerializeField]
	private float bonusKingToPawn = 1;
	[SerializeField]
	private float promotionBonusSecondPhase = 3;
	/// <summary>
	/// Used twice: a random pick happens only when the gap ratio in decide is below it, and it is
	/// also the fraction of the sorted move list skipped from the bottom when picking at random.
	/// </summary>
	[SerializeField]
	private float randomThreshold = 0.5f;
	/// <summary>
	/// A random pick is allowed only while the board holds more pieces than this.
	/// </summary>
	[SerializeField]
	private int allFiguresNumberToOffRandom = 8;
	/// <summary>
	/// When the evaluated side has fewer pieces than this, king included, pawn advancement scores
	/// are multiplied by promotionBonusSecondPhase.
	/// </summary>
	[SerializeField]
	private int figuresNumberOfSecondPhase = 8;
	/// <summary>
	/// A random pick is allowed only while moves_counter / 2 is below this; with 10, that covers
	/// the first 19 decide calls.
	/// </summary>
	[SerializeField]
	private int numberOfRandomMoves = 10;

	/// <summary>
	/// While true, decide skips king moves. It is public and static, decide sets it to false after
	/// building its move list, and reset does not restore it.
	/// </summary>
	public static bool firstMove = true;

	private void __I_AM_IOS_LINQ_HACK_FUNC()
	{
		var list = new List<int>();
	}

	/// <summary>
	/// Clears the two shared counters; firstMove keeps its value.
	/// </summary>
	public static void reset()
	{
		moves_counter = 0;
		goals_difference = 0;
	}

	/// <summary>
	/// Returns previousDecision unchanged when either king is missing or no candidate move exists;
	/// otherwise it returns a final decision for the chosen move.
	/// </summary>
	public override ChessMoveDecision decide(board_2D_service configuration, bool whiteSide, chess_move_validator validator, ChessMoveDecision previousDecision)
	{
		moves_counter++;
		ChessMoveDecision decision = previousDecision;
		var boardPieces = configurationPieces(configuration);
		var currentPawns = boardPieces.Where(x => (x.type == chess_piece.Types.Pawn) && (x.color == (whiteSide ? chess_piece.Colors.White : chess_piece.Colors.Black)));
		var currentKing = boardPieces.Where(x => x.type == chess_piece.Types.King && x.color == (whiteSide ? chess_piece.Colors.White : chess_piece.Colors.Black)).FirstOrDefault();
		var opponentPawns = boardPieces.Where(x => x.type == chess_piece.Types.Pawn && x.color == (whiteSide ? chess_piece.Colors.Black : chess_piece.Colors.White));
		var opponentKing = boardPieces.Where(x => x.type == chess_piece.Types.King && x.color == (whiteSide ? chess_piece.Colors.Black : chess_piece.Colors.White)).FirstOrDefault();
		if (opponentKing == null || currentKing == null)
		{
			return decision;
		}

		// Only the king and the pawns of the side to move are root candidates; other piece types
		// are never tried here.
		var checkedPawnsList = new List<chess_piece>();
		checkedPawnsList.Add(currentKing);
		checkedPawnsList.AddRange(currentPawns);

		var movesPointsList = new List<KeyValuePair<ChessMoveDecision, float>>();
		foreach (var currentPawn in checkedPawnsList)
		{
			if (currentPawn.type == chess_piece.Types.King && firstMove == true)
			{
				continue;
			}
			var curPawnPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(currentPawn.gameObject));
			var currentPawnPossibleMoves = validator.GetPossibleMoves(curPawnPos);
			foreach (var targetPos in currentPawnPossibleMoves)
			{
				var targetBoardPos = new board_2D_position(targetPos);
				// Occupancy is read before makeMove, because afterwards the target square holds
				// the moving piece; the flag becomes the starting capture count passed to analyze.
				bool isCapture = configuration.GetBoardObjectAt(targetBoardPos) != null;
				makeMove(configuration, curPawnPos, targetBoardPos);
				// A pawn landing on row 0 (white) or row 7 (black) counts as a goal, +1 for white
				// and -1 for black. The sum goes into a local, so goals_difference itself is not
				// changed here. Example: goals_difference 0 and a white pawn moving to Y 0 give
				// rootGoals 1.
				int rootGoals = goals_difference + ((currentPawn.type == chess_piece.Types.Pawn && (whiteSide ? targetBoardPos.Y == 0 : targetBoardPos.Y == 7)) ? (whiteSide ? 1 : -1) : 0);
				float deepValue = analyze(configuration, validator, !whiteSide, rootGoals, searchDeep - 1, isCapture ? 1 : 0);
				takeBack(configuration);
				var decisionVal = new ChessMoveDecision();
				decisionVal.isFinal = true;
				decisionVal.noMoves = false;
				decisionVal.fromPosition = curPawnPos.PosInChessNotation;
				decisionVal.toPosition = targetPos;
				movesPointsList.Add(new KeyValuePair<ChessMoveDecision, float>(decisionVal, deepValue));
			}
		}
		firstMove = false;
		if (movesPointsList.Any())
		{
			// The ascending sort puts the best score last and the worst first.
			movesPointsList.Sort((a, b) => a.Value.CompareTo(b.Value));
			var maxValue = movesPointsList[movesPointsList.Count - 1];
			var minValue = movesPointsList[0];
			if (movesPointsList.Count > 2)
			{
				// A random pick needs at least three moves, more pieces on the board than
				// allFiguresNumberToOffRandom, and the early-game counter limit.
				if (allFiguresNumberToOffRandom < boardPieces.Count() && moves_counter / 2 < numberOfRandomMoves)
				{
					// This is the ratio of the gap between the two best scores to the full score
					// spread, so a small ratio means the top move barely stands out. Example:
					// scores 1, 2, 3, 3 give (3 - 3) / (3 - 1) = 0, below 0.5. When all scores are
					// equal, the ratio is 0/0, which is NaN, so the comparison is false and the
					// best move is returned.
					float threshold = (maxValue.Value - movesPointsList[movesPointsList.Count - 2].Value) / (maxValue.Value - minValue.Value);
					if (threshold < randomThreshold)
					{
						Debug.Log("Threshold: " + threshold);
						// Range with int arguments excludes the upper bound, so with 10 moves and
						// randomThreshold 0.5 the index runs from 5 to 9, the upper half of the
						// sorted list.
						var index = UnityEngine.Random.Range((int)(movesPointsList.Count * randomThreshold), movesPointsList.Count);
						Debug.Log("Index: " + index + " of " + movesPointsList.Count);
						return movesPointsList[index].Key;
					}
				}
			}
			Debug.Log("Value: " + maxValue.Value);
			return maxValue.Key;
		}
		return decision;
	}

	/// <summary>
	/// Returns 0 when either king is missing or when every opposing pawn passes pawnHelped for its
	/// own king. Returns -10000 times penaltyMeasure when FindPath finds no path to any of those
	/// pawns. Otherwise returns -bonusKingToPawn times the path length, so a shorter path costs
	/// less.
	/// </summary>
	private float kingBonus(board_2D_service configuration, chess_move_validator validator, bool checkingWhite)
	{
		float result = 0;
		var boardPieces = configurationPieces(configuration);
		var currentKing = boardPieces.Where(p => p.type == chess_piece.Types.King && p.color == (checkingWhite ? chess_piece.Colors.White : chess_piece.Colors.Black)).FirstOrDefault();
		if (currentKing == null)
		{
			return 0;
		}
		var kingPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(currentKing.gameObject));
		var opponentPawns = boardPieces.Where(x => x.color != currentKing.color && x.type == chess_piece.Types.Pawn);
		var enemyKing = boardPieces.Where(x => x.color != currentKing.color && x.type == chess_piece.Types.King).FirstOrDefault();
		if (enemyKing == null)
		{
			return 0;
		}
		var enemyKingPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(enemyKing.gameObject));
		var bestPoints = new List<KeyValuePair<board_2D_position, float>>();
		// All opposing pawns share one colour, so side ends up as that colour whenever bestPoints
		// is non-empty.
		chess_piece.Colors side = chess_piece.Colors.Unknown;
		foreach (var pawn in opponentPawns)
		{
			var pawnPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(pawn.gameObject));
			if (pawnHelped(configuration, pawnPos, pawn.color, enemyKingPos))
			{
				continue;
			}
			var dist = soccer_A_star.CalculateDistance(kingPos, pawnPos);
			side = pawn.color;
			bestPoints.Add(new KeyValuePair<board_2D_position, float>(new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(pawn.gameObject)), dist));
		}
		if (bestPoints.Count == 0)
		{
			return 0;
		}
		// The descending sort tries pawns from the largest CalculateDistance value down, and the
		// first one with a non-null path sets the score.
		bestPoints.Sort((a, b) => b.Value.CompareTo(a.Value));
		List<board_2D_position> path = null;
		foreach (var p in bestPoints)
		{
			path = soccer_A_star.FindPath(configuration, kingPos, p.Key, side, validator);
			if (path != null)
			{
				break;
			}
		}
		if (path == null)
		{
			return -penaltyMeasure * 10000;
		}
		result = bonusKingToPawn * -1 * path.Count;
		return result;
	}

	/// <summary>
	/// Scores the board for the checkingWhite side, where larger is better for that side. A missing
	/// own king gives float.MinValue, the most negative float, and a missing opposing king gives
	/// float.MaxValue.
	/// </summary>
	private float evaluate(board_2D_service configuration, chess_move_validator validator, bool checkingWhite, int goals_diff, int pathCaptures)
	{
		float cost = 0;
		var boardPieces = configurationPieces(configuration);
		// Holds every piece of the evaluated side, king included; its count drives the
		// second-phase check below.
		var currentPawns = boardPieces.Where(x => x.color == (checkingWhite ? chess_piece.Colors.White : chess_piece.Colors.Black));
		var currentPawnsOnly = currentPawns.Where(x => x.type == chess_piece.Types.Pawn);
		var currentKing = currentPawns.Where(x => x.type == chess_piece.Types.King).FirstOrDefault();
		if (currentKing == null)
		{
			return 1 * float.MinValue;
		}
		var kingPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(currentKing.gameObject));
		var opponentPawns = boardPieces.Where(x => x.color == (checkingWhite ? chess_piece.Colors.Black : chess_piece.Colors.White));
		var opponentPawnsOnly = opponentPawns.Where(x => x.type == chess_piece.Types.Pawn);
		var opponentKing = opponentPawns.Where(x => x.type == chess_piece.Types.King).FirstOrDefault();
		if (opponentKing == null)
		{
			return 1 * float.MaxValue;
		}
		var opponentKingPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(opponentKing.gameObject));
		// The base score is the pawn-count difference weighted by bonusCapture plus the goal
		// difference weighted by bonusGoal. goals_diff is positive in white's favour, so it is
		// negated for black. Example: 4 own pawns, 3 opposing and goals_diff 1 for white, with
		// default weights, give 2*1 + 2*1 = 4.
		cost = (bonusCapture * (currentPawnsOnly.Count() - opponentPawnsOnly.Count()) * penaltyMeasure + bonusGoal * (checkingWhite ? goals_diff : -goals_diff) * penaltyMeasure);
		foreach (var pawn in currentPawnsOnly)
		{
			var pawnPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(pawn.gameObject));
			if (bonusHelpedPawns != 0 && pawnHelped(configuration, pawnPos, pawn.color, opponentKingPos))
			{
				// Dividing by the pawn count keeps these bonuses summed to at most
				// bonusHelpedPawns, however many pawns there are.
				cost += bonusHelpedPawns * penaltyMeasure / currentPawnsOnly.Count();
			}
			// Advancement runs from 0 at the far edge to 1 on the goal row: (7 - Y)/7 for white
			// and Y/7 for black, averaged over the pawns. Example: a white pawn at Y 1 with 3 own
			// pawns and weight 1 gives (6/7)/3, about 0.286.
			var curPawnFyndamentalScore = bonusPromotePawn * penaltyMeasure * (((checkingWhite ? (7f - (float)pawnPos.Y) : (float)pawnPos.Y)) / 7f) / currentPawnsOnly.Count();
			if (currentPawns.Count() < figuresNumberOfSecondPhase)
			{
				curPawnFyndamentalScore *= promotionBonusSecondPhase;
			}
			cost += curPawnFyndamentalScore;
		}
		if (bonusKingToPawn != 0)
		{
			cost += kingBonus(configuration, validator, checkingWhite);
		}
		return cost;
	}

	/// <summary>
	/// Returns true when a piece of the same colour stands on either diagonal square one row toward
	/// that colour's goal row (Y - 1 for white, Y + 1 for black). Also returns true when kingPos is
	/// within one square in both directions. Example: pawn (3,4) with kingPos (4,5) gives true.
	/// </summary>
	private bool pawnHelped(board_2D_service configuration, board_2D_position pos, chess_piece.Colors color, board_2D_position kingPos)
	{
		bool isWhitePiece = chess_piece.Colors.White == color;
		// No row lies beyond the goal row, so both diagonal lookups are skipped there; the X
		// checks do the same at the side edges.
		bool hasPointAbove = (isWhitePiece && pos.Y > 0) || (!isWhitePiece && pos.Y < 7);

		GameObject piece1 = pos.X > 0 && hasPointAbove ? configuration.GetBoardObject(pos.X - 1, isWhitePiece ? pos.Y - 1 : pos.Y + 1) : null;
		GameObject piece2 = pos.X < 7 && hasPointAbove ? configuration.GetBoardObject(pos.X + 1, isWhitePiece ? pos.Y - 1 : pos.Y + 1) : null;

		if (piece1 != null && piece1.GetComponent<chess_piece>().color == color)
		{
			return true;
		}

		if (piece2 != null && piece2.GetComponent<chess_piece>().color == color)
		{
			return true;
		}

		if (Mathf.Abs((int)kingPos.X - (int)pos.X) <= 1 && Mathf.Abs((int)kingPos.Y - (int)pos.Y) <= 1)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Minimax over all pieces of the whiteMoves side, where deep counts the remaining plies. Even
	/// levels take the maximum, odd levels the minimum, and at deep 0 evaluate scores for the side
	/// then to move. With searchDeep 2, opponent replies are minimised over evaluations made for
	/// the root side. A level with no moves returns its starting extreme.
	/// </summary>
	private float analyze(board_2D_service configuration, chess_move_validator validator, bool whiteMoves, int goals_diff, int deep, int pathCaptures)
	{
		if (deep <= 0)
		{
			return evaluate(configuration, validator, whiteMoves, goals_diff, pathCaptures);
		}
		float result = deep % 2 == 0 ? float.MinValue : float.MaxValue;
		var boardPieces = configurationPieces(configuration);
		var currentPawns = boardPieces.Where(x => x.color == (whiteMoves ? chess_piece.Colors.White : chess_piece.Colors.Black));
		foreach (var pawn in currentPawns)
		{
			var curPawnPos = new board_2D_position(configuration.GetBoardObjectPositionInChessNotation(pawn.gameObject));
			var currentPawnPossibleMoves = validator.GetPossibleMoves(curPawnPos);
			foreach (var targetPos in currentPawnPossibleMoves)
			{
				bool needDecreaseDeep = false;
				int _goals_diff = goals_diff;
				float deepValue = 0;
				var targetBoardPos = new board_2D_position(targetPos);
				bool isCapture = configuration.GetBoardObjectAt(targetBoardPos) != null;
				makeMove(configuration, curPawnPos, targetBoardPos);
				// This uses the same goal rule as decide. _goals_diff is recopied from goals_diff
				// for each move, so a goal counts only in its own branch.
				needDecreaseDeep = pawn.type == chess_piece.Types.Pawn && (whiteMoves ? targetBoardPos.Y == 0 : targetBoardPos.Y == 7);
				if (needDecreaseDeep)
				{
					_goals_diff += whiteMoves ? 1 : -1;
				}
				deepValue += analyze(configuration, validator, !whiteMoves, _goals_diff, deep - 1, isCapture ? pathCaptures + 1 : pathCaptures);
				takeBack(configuration);
				if (deep % 2 == 0)
				{
					result = Mathf.Max(result, deepValue);
				}
				else
				{
					result = Mathf.Min(result, deepValue);
				}
			}
		}
		return result;
	}
}
