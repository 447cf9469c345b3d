/*
 * Runs two part 2, theme 9 board scenes on a board built from placements such as "a1 wR", a square
 * and a piece. BuildScene adds a highlight prefab and a sprite highlights service and gives one
 * episode to an episodes_manager. The tests then follow the narrator's sound requests and check
 * which squares are lit and where the white rook stands. One plays a move demo, the other fails a
 * catch-the-targets activity twice before winning it.
 */
using UnityEngine;
using Xunit;

// Part 2, theme 9: the demo that walks a piece square by square, and activity 44, whose failure
// counts the treasure squares again.
public class Theme9MoveDemoTests : BoardScene
{
	GameObject highlight;
	board_2D_sprite_highlights_service highlights;

	/// <summary>
	/// Theme "9" of part 2, which the BoardScene base uses to build its scene.
	/// </summary>
	public Theme9MoveDemoTests() { theme = "9"; part = 2; }

	// The board with its sprite highlights service, and the scene's manager that asks for the theme's last scene.
	void BuildScene(System.Func<GameObject, AbstractEpisode> episode, params string[] placements)
	{
		BuildBoard(placements);
		Host.Build(() =>
		{
			highlight = new GameObject("highlight");
			highlight.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("highlight");
			highlights = board.gameObject.AddComponent<board_2D_sprite_highlights_service>();
			highlights.boardService = board;
			var scene = new GameObject("scene");
			var manager = scene.AddComponent<episodes_manager>();
			// The factory gets the scene object so it can add its episode there.
			manager.episodes = new[] { episode(scene) };
			manager.nextScene = scenes_enum.P2_9_outro;
			SceneFlowScene.Dispatcher(false);
		});
	}

	/// <summary>
	/// A square counts as lit when the board holds a highlight sprite for it.
	/// </summary>
	bool Lit(string square) { return board.GetSquareHighlightSpriteByPositionInChessNotation(square) != null; }

	/// <summary>
	/// Waits up to 10 s for the sound and names it in the message if the wait fails.
	/// </summary>
	static void Hear(string id) { Assert.True(Host.RunUntil(() => AudioSource.requests.Contains(id), 10), id); }

	[Fact]
	public void TheMoveDemoLightsEachSquareOfTheMoveInTurnMovesThePieceThereAndEnds()
	{
		BuildScene(scene => scene.AddSwitchedOff<p2t9_move_sequence>().With("initialPosition", "a1").With("positions", new[] { "a4", "d4" })
			.With("firstSound", "rook_path").With("highlightPrefab", highlight).With("highlightService", highlights)
			.With("visualManager", voice).With("objectsService", objects), "a1 wR", "a4 bT");

		Hear("1");
		// On "1" only the first stop, a4, is lit, and the rook has not left a1.
		Assert.True(Lit("a4") && !Lit("d4"));
		Assert.Equal("wR", PieceAt("a1"));
		Hear("2");
		Assert.True(Lit("d4"));
		Assert.Equal("wR", PieceAt("a4"));
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "gf_p2theme9_final_cut", 10));
		// The target the rook took on its way rings the coin.
		Assert.Equal(new[] { "rook_path", "1", "maze_coin", "2", "moves" }, AudioSource.requests);
		Assert.DoesNotContain("Error: SendMessage UnsubscribeFromPieceCaptured has no receiver!", Host.Log);
	}

	[Fact]
	public void EachFailureOfActivity44CountsTheTreasureSquaresAgainAndTakingThemAllEndsIt()
	{
		activity_44_fail fail = null;
		BuildScene(scene =>
		{
			fail = scene.AddComponent<activity_44_fail>().With("soundName", "count_treasure").With("treasuryPositions", new[] { "a4", "d4" })
				.With("highlightPrefab", highlight).With("highlightService", highlights).With("visualManager", voice);
			fail.enabled = false;
			return scene.AddSwitchedOff<catch_targets_activity>().With("boardService", board).With("movementCounter", counter)
				.With("movePiecesService", mover).With("boardObjectsService", objects).With("setupScript", board.GetComponent<board_2D_setup_script>())
				.With("maxMoves", 2).With("failScript", fail).With("moveValidator", validator).With("visualManager", voice)
				.With("capturedTargetSettings", new catch_targets_activity.CapturedTargetAnimationSettings());
		}, "a1 wR", "a4 bT", "d4 bT");
		// White is to move, and one frame runs before the first click.
		mover.pieceColorToMove = chess_piece.Colors.White;
		Host.Frame();

		// Two failures in a row check that the fail script runs again. In each, the moves a1-b1
		// and b1-c1 capture nothing and use up maxMoves 2.
		for (int failure = 0; failure < 2; failure++)
		{
			// Two moves that take nothing use up the moves.
			ClickSquare("a1"); ClickSquare("b1"); Host.RunSeconds(1);
			ClickSquare("b1"); ClickSquare("c1"); Host.RunSeconds(1);
			Hear("count_treasure");
			Hear("1");
			Assert.True(Lit("a4") && !Lit("d4"));
			Hear("2");
			Assert.True(Lit("d4"));
			// When the fail script is done it is disabled, both highlights are gone and the rook
			// is back on a1.
			Assert.True(Host.RunUntil(() => !fail.enabled, 10));
			Assert.False(Lit("a4") || Lit("d4"));
			Assert.Equal("wR", PieceAt("a1"));
			// Cleared so that the next pass waits for new sounds, not for the ones already heard.
			AudioSource.requests.Clear();
		}

		// a1-a4 and a4-d4 take both targets within the two moves.
		ClickSquare("a1"); ClickSquare("a4"); Host.RunSeconds(1);
		ClickSquare("a4"); ClickSquare("d4");
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "gf_p2theme9_final_cut", 10));
		Assert.Equal(new[] { "maze_coin", "maze_coin" }, AudioSource.requests);
	}
}
