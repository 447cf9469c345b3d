/*
 * Builds part 2 theme 2 as two scenes and plays them with drags and clicks. The exposition has
 * three episodes under an episodes_manager. The activity has a board, three pieces beside it, a
 * control panel and two levels. BuildActivity fills the shared fields the tests read, so it must
 * run before any of them is used. The first test registers the activity as the scene that follows
 * the exposition and plays both levels; the second builds the activity with level two only, to
 * check the answers to wrong pieces and the hint.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Part 2, theme 2: the jester's exposition scene, then his two-level game of the pieces he asks for.
public class JesterGameTests : SceneTest
{
	/// <summary>
	/// Every narrator in this file is theme "2" of part 2.
	/// </summary>
	static visual_manager Narrator(GameObject holder)
	{
		var voice = holder.AddComponent<visual_manager>();
		voice.themeNumber = "2";
		voice.partNumber = 2;
		return voice;
	}

	/// <summary>
	/// The episodes are stored in the order given, together with the scene the manager names as
	/// next.
	/// </summary>
	static episodes_manager Manager(GameObject holder, scenes_enum next, params AbstractEpisode[] episodes)
	{
		var manager = holder.AddComponent<episodes_manager>();
		manager.episodes = episodes;
		manager.nextScene = next;
		return manager;
	}

	// A piece beside the board that the child drags, and that goes back to its place when it is refused.
	static GameObject Piece(string name, chess_piece.Types type, chess_piece.Colors color, Vector3 at, Transform parent)
	{
		var piece = new GameObject(name);
		piece.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(name);
		piece.AddComponent<BoxCollider2D>();
		var script = piece.AddComponent<chess_piece>();
		script.type = type;
		script.color = color;
		piece.transform.position = at;
		// Setting parent keeps the world position set just above, which is where a refused piece
		// is checked to be afterwards.
		piece.transform.parent = parent;
		piece.AddComponent<drag_and_drop_script>();
		piece.AddComponent<position_2D_monitor>();
		piece.AddComponent<self_return_script>();
		return piece;
	}

	static void Drag(GameObject piece, Vector3 to)
	{
		// Two seconds after each drag give the answer time to play and a refused piece time to
		// return before the test checks.
		Host.Drag(piece.transform.position, to);
		Host.RunSeconds(2);
	}

	void BuildExposition()
	{
		HintsTests.MainCamera();
		var scene = new GameObject("exposition");
		Narrator(scene);
		var jester = new GameObject("jester");
		jester.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("jester");
		// All three episodes share the one jester object, and the manager gets them in the order
		// appears, falls, stands.
		var appears = scene.AddSwitchedOff<P2Theme2ExpositionEpisodeJesterAppearance>();
		appears.jesterPrefab = jester;
		var falls = scene.AddSwitchedOff<P2Theme2ExpositionEpisodeJesterFallsDown>();
		falls.jesterPrefab = jester;
		falls.soundExcusal = "jester_excusal";
		var stands = scene.AddSwitchedOff<P2Theme2ExpositionEpisodeJesterStands>();
		stands.jesterPrefab = jester;
		stands.soundHelpRequest = "jester_help_request";
		Manager(scene, scenes_enum.P2_2_activity, appears, falls, stands);
	}

	/// <summary>
	/// Filled by BuildActivity and read by the tests after Host.Build or inside a registered scene
	/// builder; null until it runs.
	/// </summary>
	board_2D_service board;
	GameObject knight, bishop, rook, ok, hintButton;
	board_creation_episode creation;
	P2Theme2ActivityEpisodeBetweenTwoMiniGameLevels between;
	AbstractEpisode[] level1, level2;

	// The game: the board is made, each level tells its task and waits for the pieces the jester asks
	// for, with its own fail handler and hint; the first level asks for one piece, the second for a pattern.
	void BuildActivity()
	{
		HintsTests.MainCamera();
		var scene = new GameObject("activity");
		var game = scene.AddComponent<P2Theme2MiniGameManager>();
		game.visualManager = Narrator(scene);
		board = game.boardService = scene.AddComponent<board_2D_service>();
		var square = new GameObject("square");
		square.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("square");
		square.AddComponent<BoxCollider2D>();
		// The one square prefab is placed at (100, 100), away from the pieces and buttons the test
		// clicks.
		square.transform.position = new Vector3(100, 100, 0);
		var boardScript = scene.AddComponent<board_2D_script>();
		boardScript.squaresPrefabs = new[] { square };
		creation = scene.AddSwitchedOff<board_creation_episode>();
		creation.boardService = board;
		creation.boardScript = boardScript;
		game.highlightService = scene.AddComponent<board_2D_color_highlights_service>();
		game.highlightService.boardService = board;
		scene.AddComponent<board_2D_objects_service>().boardService = board;
		var outside = new GameObject("pieces");
		// Pieces stand at x = -6, at y 2, 0 and -2; each name is also its sprite's resource name.
		knight = Piece("wN", chess_piece.Types.Knight, chess_piece.Colors.White, new Vector3(-6, 2, 0), outside.transform);
		bishop = Piece("wB", chess_piece.Types.Bishop, chess_piece.Colors.White, new Vector3(-6, 0, 0), outside.transform);
		rook = Piece("bR", chess_piece.Types.Rook, chess_piece.Colors.Black, new Vector3(-6, -2, 0), outside.transform);

		// The hint button, and the highlight each kind of piece gets when a hint points at it.
		hintButton = new GameObject("hint_button");
		hintButton.AddComponent<BoxCollider2D>();
		hintButton.transform.position = new Vector3(6, -4, 0);
		new GameObject("hint_system").AddComponent<hint_system>().With("hintButton", hintButton.AddComponent<button>());
		var kinds = new[] { knight, bishop, rook }.Select(p => p.GetComponent<chess_piece>()).ToArray();
		// One glow prefab per kind, in the same order as kinds; Lit later finds the copy by the
		// name Unity gives an instantiated clone.
		var map = scene.AddComponent<prefab_by_piece_map>().With("pieces", kinds).With("prefab", kinds.Select(k => new GameObject("glow")).ToArray());
		var highlights = scene.AddComponent<chess_piece_highlight_service>().With("highlightMap", map);

		var panel = new GameObject("control_panel");
		ok = new GameObject("ok");
		ok.AddComponent<BoxCollider2D>();
		ok.transform.position = new Vector3(6, 2, 0);
		ok.transform.parent = panel.transform;
		var cancel = new GameObject("cancel");
		cancel.AddComponent<BoxCollider2D>();
		cancel.transform.position = new Vector3(6, -2, 0);
		cancel.transform.parent = panel.transform;
		// The panel starts inactive, and GameObject.Find returns only active objects, so the later
		// wait for it ends when something activates it.
		panel.SetActive(false);

		between = scene.AddSwitchedOff<P2Theme2ActivityEpisodeBetweenTwoMiniGameLevels>();
		between.sounds = new[] { "level_one_done", "level_two_question" };
		between.controlPanel = panel;
		between.controlPanelButtonOk = ok;
		between.controlPanelButtonCancel = cancel;
		between.visualManager = game.visualManager;

		// Level one expects the white knight on c3 and has firstLevel true; level two expects the
		// black rook on f6 and the white bishop on c6.
		var expected = Expected(scene, true, new ExpectedChessPiece(chess_piece.Types.Knight, chess_piece.Colors.White, "c3"));
		AbstractHint hint = Hint<activity_34_lvl1_hint>(scene).With("pieceParent", outside).With("expectedPiecesScript", expected).With("pieceHighlightService", highlights);
		level1 = Level(scene, game, "task_knight", expected, hint, 5);
		expected = Expected(scene, false, new ExpectedChessPiece(chess_piece.Types.Rook, chess_piece.Colors.Black, "f6"), new ExpectedChessPiece(chess_piece.Types.Bishop, chess_piece.Colors.White, "c6"));
		hint = Hint<activity_34_lvl2_hint>(scene).With("piecesOutsideParent", outside).With("expectedPiecesScript", expected).With("pieceHighlightService", highlights).With("boardService", board);
		level2 = Level(scene, game, "task_pattern", expected, hint, 2);
	}

	// The pieces a level expects, and the fail handler of its level that answers a wrong one.
	static expected_chess_pieces_script Expected(GameObject scene, bool firstLevel, params ExpectedChessPiece[] pieces)
	{
		// Each call makes its own holder, so the two levels' expected pieces and fail handlers
		// stay apart.
		var holder = new GameObject("expected_pieces");
		var expected = holder.AddComponent<expected_chess_pieces_script>()
			.With("boardObjectsService", scene.GetComponent<board_2D_objects_service>())
			.With("expectedChessPieces", pieces.ToList());
		expected.enabled = false;
		// The tests expect incorrect_patern1 from the level-one handler and incorrect_patern3 or
		// incorrect_patern4 from the level-two handler.
		holder.AddComponent<activity_34_fail_handler>().With("visualManager", scene.GetComponent<visual_manager>()).With("firstLevel", firstLevel);
		return expected;
	}

	static T Hint<T>(GameObject scene) where T : AbstractHint
	{
		var hint = scene.AddSwitchedOff<T>();
		// Both hints get the same disable delay, AbstractHint.DEFAULT_DURATION.
		hint.delayToDisable = AbstractHint.DEFAULT_DURATION;
		return hint;
	}

	// A level: the task is told over its highlighted row, then the game waits for the pieces.
	static AbstractEpisode[] Level(GameObject scene, P2Theme2MiniGameManager game, string task, expected_chess_pieces_script expected, AbstractHint hint, int row)
	{
		// The level is two episodes, description then waiting, and both are returned in that order
		// for the manager.
		var description = scene.AddSwitchedOff<P2Theme2ActivityEpisodeTaskDescription>();
		description.sounds = new[] { task };
		var waiting = scene.AddSwitchedOff<P2Theme2ActivityEpisodeChessPieceWaiting>().With("expectedChessPiecesScript", expected).With("hint", hint);
		waiting.sound = "piece_found";
		foreach (var episode in new P2Theme2BaseClassForActivityEpisodes[] { description, waiting })
		{
			episode.miniGameManager = game;
			episode.highlightedRows = new[] { row };
			// Empty arrays rather than null, so neither episode has a piece to highlight outside
			// or on the board.
			episode.highlightedChessPiecesOutside = new GameObject[0];
			episode.highlightedChessPiecesOnBoard = new int[0];
		}
		return new AbstractEpisode[] { description, waiting };
	}

	/// <summary>
	/// Gives the world position of the square at a chess position, such as "c3", for use as a drag
	/// target.
	/// </summary>
	Vector3 Square(string position) { return board.GetSquareByPositionInChessNotation(position).transform.position; }

	static bool Lit(GameObject piece)
	{
		// Lit is true only when the glow clone exists under the piece and is itself active.
		var glow = piece.transform.Find("glow(Clone)");
		return glow != null && glow.gameObject.activeSelf;
	}

	[Fact]
	public void TheJesterAsksForTwoLevelsOfPiecesAWrongOneGoesBackAndThenTheNextThemeIsAskedFor()
	{
		// Registered before Build, so the scene load the exposition asks for builds the activity
		// with its full manager.
		Host.RegisterScene(scenes_enum.P2_2_activity.AsString(), () =>
		{
			BuildActivity();
			// The manager sits on the activity's object and gets creation, level one, the between
			// episode and level two in that order; the between episode keeps the same manager.
			between.episodesManager = Manager(creation.gameObject, scenes_enum.P2_3, new AbstractEpisode[] { creation }.Concat(level1).Concat(new[] { between }).Concat(level2).ToArray());
		});
		Host.Build(BuildExposition);
		Host.RunSeconds(2.5f);
		Assert.NotNull(GameObject.Find("jester(Clone)"));
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "GF_p2theme2_Activity", 10));
		// Only the two exposition clips may have been requested so far, and in this order.
		Assert.Equal(new[] { "jester_excusal", "jester_help_request" }, AudioSource.requests);

		Host.RunUntil(() => AudioSource.requests.Last() == "task_knight", 5);
		// Once the knight task is spoken, the h3 square must be coloured yellow.
		Assert.Equal(Color.yellow, board.GetSquareByPositionInChessNotation("h3").GetComponent<SpriteRenderer>().color);
		Host.RunSeconds(2);
		Host.Click(hintButton.transform.position);
		// The level-one hint lights only the piece asked for.
		Assert.True(Lit(knight) && !Lit(bishop));

		// The bishop is not the piece he asked for: he says so and it goes back beside the board.
		Drag(bishop, Square("c3"));
		Assert.Equal("incorrect_patern1", AudioSource.requests.Last());
		Assert.Equal(new Vector3(-6, 0, 0), bishop.transform.position);
		// The refused bishop must leave c3 empty on the board.
		Assert.Null(board.GetBoardObjectByPositionInChessNotation("c3"));
		Drag(knight, Square("c3"));
		Assert.Equal(knight, board.GetBoardObjectByPositionInChessNotation("c3"));

		// This wait ends only after the panel is activated, since Find ignores inactive objects.
		Assert.True(Host.RunUntil(() => GameObject.Find("control_panel") != null, 5));
		Host.Click(ok.transform.position);
		Host.RunUntil(() => AudioSource.requests.Last() == "task_pattern", 5);
		Host.RunSeconds(2);
		Drag(rook, Square("f6"));
		Drag(bishop, Square("c6"));

		// Waits for any change of level first, then checks which level loaded and what was said
		// last.
		Assert.True(Host.RunUntil(() => Application.loadedLevelName != "GF_p2theme2_Activity", 5));
		Assert.Equal("piece_found", AudioSource.requests.Last());
		Assert.Equal("map_part_two_scene", Application.loadedLevelName);
	}

	[Fact]
	public void InThePatternAWrongPieceAndAWrongSquareAreToldApartAndTheHintLightsThePiecesStillMissing()
	{
		Host.Build(() =>
		{
			BuildActivity();
			// Only creation and level two are given, so the pattern level starts straight after
			// the board is made.
			Manager(creation.gameObject, scenes_enum.P2_3, new AbstractEpisode[] { creation }.Concat(level2).ToArray());
		});
		Host.RunUntil(() => AudioSource.requests.Contains("task_pattern"), 5);
		Host.RunSeconds(2);

		// The knight is a piece the pattern does not ask for, so its answer is incorrect_patern3.
		Drag(knight, Square("c6"));
		Assert.Equal("incorrect_patern3", AudioSource.requests.Last());
		// The rook is a wanted piece but c6 is the bishop's square, so its answer is
		// incorrect_patern4.
		Drag(rook, Square("c6"));
		Assert.Equal("incorrect_patern4", AudioSource.requests.Last());
		Assert.Equal(new Vector3(-6, -2, 0), rook.transform.position);

		Host.Click(hintButton.transform.position);
		// The hint lights both pieces still missing and not the knight.
		Assert.True(Lit(rook) && Lit(bishop) && !Lit(knight));
		Drag(rook, Square("f6"));
		Drag(bishop, Square("c6"));
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "map_part_two_scene", 5));
	}
}
