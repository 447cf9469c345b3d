/*
 * Tests the computer opponent's analyzers. Decide puts the given analyzer components on a new bot
 * object in the given order, hands them to a ChessMoveDecisionMaker together with the board and
 * validator, and asks it for one side's next move. Move joins the from and to squares, so a result
 * compares with strings like "d5f5". Each case builds its own position, and analyzers that pick at
 * random are run under several fixed seeds.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ComputerOpponentTests : BoardScene
{
	// The computer's move as the game asks for it: a decision maker walks its analyzers in order.
	ChessMoveDecision Decide(bool whiteSide, params System.Type[] analyzers)
	{
		var bot = new GameObject("bot");
		var maker = bot.AddComponent<ChessMoveDecisionMaker>();
		maker.With("analyzers", analyzers.Select(type => (AbstractAnalyzer)bot.AddComponent(type)).ToArray());
		maker.With("boardService", board);
		maker.With("validator", validator);
		return maker.getNextMove(whiteSide);
	}

	/// <summary>
	/// For example, "c7" and "c8" give "c7c8".
	/// </summary>
	static string Move(ChessMoveDecision decision) { return decision.fromPosition + decision.toPosition; }

	[Fact]
	public void TheQueenTakesTheUnguardedPawnAndAPawnOnTheLastRankWins()
	{
		var queen = new[] { typeof(queen_check_pawns_win), typeof(queen_check_capture) };
		// c4 is guarded by b3; f5 is not.
		BuildBoard("d5 bQ", "b3 wP", "c4 wP", "f5 wP");
		// false asks for Black's move.
		Assert.Equal("d5f5", Move(Decide(false, queen)));

		// A white pawn on c8 is on the last rank, so there is nothing to play and the end is
		// reported as MATE_TO_BLACK.
		BuildBoard("d5 bQ", "b3 wP", "c8 wP");
		var end = Decide(false, queen);
		Assert.True(end.noMoves);
		Assert.Equal(ChessMoveDecision.GameState.MATE_TO_BLACK, end.gameState);
	}

	[Fact]
	public void TheKingTakesAnUnguardedRookElseStepsTowardTheNearerRookElseMovesAtRandom()
	{
		var king = new[] { typeof(check_checkmate), typeof(check_stalemate), typeof(check_king_takes), typeof(king_move_to_rook), typeof(RandomMoveAnalyzer) };
		// The e5 rook is not covered by the a8 rook, so the king takes it, and the decision
		// reports CHECK_TO_WHITE.
		BuildBoard("e4 wK", "e5 bR", "a8 bR");
		var take = Decide(true, king);
		Assert.Equal("e4e5", Move(take));
		Assert.Equal(ChessMoveDecision.GameState.CHECK_TO_WHITE, take.gameState);

		BuildBoard("c3 wK", "a8 bR", "h2 bR");
		// The h2 rook is the nearer one, and the king steps from c3 to d3.
		Assert.Equal("c3d3", Move(Decide(true, king)));

		// No safe square is nearer the rook than h2: the king's step is left to the random mover.
		BuildBoard("h2 wK", "g8 bR", "a3 bR");
		Assert.Equal("h2h1", Move(Decide(true, king)));
		// The last log line names RandomMoveAnalyzer as the analyzer that chose.
		Assert.Contains("RandomMoveAnalyzer", Host.Log.Last());

		// The a5 bishop pins the d2 knight: the random mover never moves it.
		BuildBoard("e1 wK", "d2 wN", "a5 bB", "h8 bK");
		// Eight fixed seeds, and under none of them is the pinned knight moved.
		for (var seed = 0; seed < 8; seed++)
		{
			Random.seed = seed;
			Assert.NotEqual("d2", Decide(true, typeof(RandomMoveAnalyzer)).fromPosition);
		}
	}

	[Fact]
	public void AnAttackedRookRunsOutOfTheKingsReachElseTheRooksMate()
	{
		var rooks = new[] { typeof(rook_escapes), typeof(rook_attacks) };
		BuildBoard("e4 wK", "e5 bR", "a1 bR");
		// The rook attacked on e5 leaves for a square that the e4 king cannot reach.
		var run = Decide(false, rooks);
		Assert.Equal("e5", run.fromPosition);
		Assert.False(validator.isValid(new board_2D_position("e4"), new board_2D_position(run.toPosition)));

		BuildBoard("g1 wK", "a2 bR", "b8 bR");
		// The a2 rook holds rank 2, so b8 to b1 closes rank 1 on the g1 king.
		Assert.Equal("b8b1", Move(Decide(false, rooks)));
	}

	[Fact]
	public void ASoccerPawnOnTheSeventhScoresAndTheSideWithTheLastKingWins()
	{
		var soccer = new[] { typeof(soccer_endgame), typeof(soccer_pawn_scores) };
		// The pawn on c7 steps to c8 and scores, reported as SOCCER_PROMOTE.
		BuildBoard("e1 wK", "e8 bK", "c7 wP", "a5 bP");
		var goal = Decide(true, soccer);
		Assert.Equal("c7c8", Move(goal));
		Assert.Equal(ChessMoveDecision.GameState.SOCCER_PROMOTE, goal.gameState);

		// With no black king on the board, White has won: no moves are left and the result is
		// MATE_TO_BLACK.
		BuildBoard("e1 wK", "a2 wP", "a5 bP");
		var end = Decide(true, soccer);
		Assert.True(end.noMoves);
		Assert.Equal(ChessMoveDecision.GameState.MATE_TO_BLACK, end.gameState);
	}

	[Fact]
	public void TheSoccerSearchLeavesTheKingOutOfTheFirstMoveOnly()
	{
		// firstMove is static and is set before the search runs.
		soccer_move_search.firstMove = true;
		BuildBoard("e1 wK", "e8 bK", "a4 wP", "a5 bP", "c2 wP");
		// The c2 pawn moves although the king could also move.
		Assert.Equal("c2", Decide(true, typeof(soccer_move_search)).fromPosition);

		// The pawns are blocked: the king moves.
		BuildBoard("e1 wK", "e8 bK", "a4 wP", "a5 bP");
		var king = Decide(true, typeof(soccer_move_search));
		Assert.False(king.noMoves);
		Assert.Equal("e1", king.fromPosition);

		// A pawn that can score at once scores.
		soccer_move_search.reset();
		soccer_move_search.firstMove = false;
		BuildBoard("a1 wK", "h1 bK", "b7 wP", "c6 wP");
		// The b7 pawn can reach b8 at once, so it does.
		Assert.Equal("b7b8", Move(Decide(true, typeof(soccer_move_search))));
	}

	[Fact]
	public void ThePawnsPlayTheirBestMoveFirstAndOneOfTheBestAtRandomAfter()
	{
		// The static firstMove flag is set, so the first call plays the best move.
		pawn_group_move.firstMove = true;
		BuildBoard("h1 wQ", "a7 bP", "b7 bP", "c7 bP", "d7 bP", "e7 bP");
		System.Func<int, string> play = seed => { Random.seed = seed; return Move(Decide(false, typeof(pawn_group_move))); };
		// play(0) uses up the first move, so the eight later calls pick among the best moves, and
		// their seeds have to give more than one distinct move.
		play(0);
		Assert.True(Enumerable.Range(0, 8).Select(play).Distinct().Count() > 1);
	}
}
