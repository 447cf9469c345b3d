/*
 * Drives part 2 theme 5 through its screens. Only screen_98 starts enabled; screen_99 to
 * screen_101 are added disabled. FeintLine makes a guide line from three box colliders, and Stroke
 * draws over it with a press, moves and a release. Symbols and DragAll lay out the rank and file
 * markers and drag them to their places. The single test follows the spoken requests, checking the
 * music, the drawn lines, the restored board and the rewards, and ends when theme 6 is named as
 * the next scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Part 2 theme 5, from the opening comic (screen_98) through splitting the board and naming its
// ranks and files to the request of theme 6.
public class BoardLessonsTests : StoryScene
{
	// The guide line prefab: a sprite along local y, its stroke starting on top and ending at the bottom.
	static GameObject FeintLine()
	{
		// The three parts sit at local y 3.5, 0 and -3.5, so start, body and end lie top to bottom
		// in the order Stroke reads them.
		var line = Hidden("feint_line", 0, 0);
		var parts = new[] { 3.5f, 0, -3.5f }.Select(y =>
		{
			var box = Put("part", 0, y, line).AddComponent<BoxCollider2D>();
			// Only the middle part is long: 7.4 high, nearly spanning the 7 units between the end
			// parts, which are 0.4 squares.
			box.size = new Vector2(0.4f, y == 0 ? 7.4f : 0.4f);
			return box;
		}).ToArray();
		line.AddComponent<activity_37_line>().With("startCollider", parts[0]).With("bodyCollider", parts[1]).With("endCollider", parts[2]);
		return line;
	}

	static void Stroke(activity_37_line line, bool fromStart = true)
	{
		// The line object itself has no BoxCollider2D, so the array holds the world positions of
		// the start, body and end parts in that order.
		var ends = line.GetComponentsInChildren<BoxCollider2D>().Select(c => c.transform.position).ToArray();
		// With fromStart false the press lands on the body, so the stroke begins in the middle of
		// the line and still ends at its bottom.
		Host.Press(fromStart ? ends[0] : ends[1]);
		Host.Frame();
		Host.MoveMouse(ends[1]);
		Host.Frame();
		Host.MoveMouse(ends[2]);
		Host.Release();
		Host.Frame();
	}

	static void Drag(GameObject symbol, Transform place)
	{
		Host.Drag(symbol.transform.position, place.position);
	}

	// Symbols to drag beside the board, and the places where they go.
	static GameObject[] Symbols(string name, GameObject panel, float x)
	{
		// Symbol i sits at (x, i - 3.5), so the eight run from y -3.5 to 3.5; their drag script
		// starts disabled.
		return Enumerable.Range(0, 8).Select(i =>
		{
			var symbol = Put(name + i, x, i - 3.5f, panel);
			symbol.AddComponent<BoxCollider2D>();
			symbol.AddComponent<drag_and_drop_script>().enabled = false;
			symbol.AddComponent<position_2D_monitor>();
			return symbol;
		}).ToArray();
	}

	static void DragAll(GameObject[] symbols, Transform[] places)
	{
		// Symbols 1 to 7 are dragged in order. Before each drag the frames run, with a limit of
		// 20, until the drag activity expects exactly that symbol, and the test fails if it never
		// does.
		for (int i = 1; i < 8; i++)
		{
			Assert.True(Host.RunUntil(() => { var a = Object.FindObjectOfType<activity_37_drag_object>(); return a != null && a.ExpectedObject == symbols[i]; }, 20));
			Drag(symbols[i], places[i]);
		}
	}

	[Fact]
	public void TheChildSplitsTheBoardAfterAStrokeFromTheMiddleAndNamesRanksAndFilesAfterAWrongNumber()
	{
		GameObject lady = null, letterSideBar = null, sceneRoot = null;
		GameObject[] numbers = null, letters = null;
		Transform[] numberPlaces = null, letterPlaces = null;
		activity_37_board whiteBoard = null;
		chessboard_object board = null;
		BackgroundMusicController music = null;
		BuildStory("5", processor =>
		{
			narrator.partNumber = 2;
			var musicObject = new GameObject("music");
			// The source is started here, before any screen runs, so its state after the comics
			// comes from the screens alone.
			musicObject.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("sounds/music");
			music = musicObject.AddComponent<BackgroundMusicController>();
			musicObject.GetComponent<AudioSource>().Play();
			// Each reward episode starts disabled and names its game; the last assertion checks
			// that all four games end up rewarded.
			System.Func<reward_enum, reward_episode> reward = game =>
			{
				var episode = new GameObject("reward").AddComponent<reward_episode>();
				episode.nameOfGameThatWasWon = game;
				episode.enabled = false;
				return episode;
			};
			lady = Hidden("lady", 0, 0);
			processor.AddComponent<screen_98>().With("lady", lady).With("stageObject", Put("stage_98", 0, 0)).With("comics", Comic());
			var stage99 = Hidden("stage_99", 0, 0);
			stage99.AddComponent<disappear_object>().enabled = false;
			processor.AddComponent<screen_99>().With("stageObject", stage99).With("comics", Comic()).With("visualManager", narrator).enabled = false;

			var normalBoard = Hidden("normal_board", 0, 0);
			var cells = Put("cells", 0, 0, normalBoard);
			board = normalBoard.AddComponent<chessboard_object>();
			board.boardParent = cells.transform;
			board.whiteCellSprite = board.blackCellSprite = Resources.Load<Sprite>("cell");
			// All eight letters and numbers share one sprite.
			board.letterSprites = board.numberSprites = Enumerable.Range(0, 8).Select(i => Resources.Load<Sprite>("symbol")).ToArray();
			board.switchOffSymbols = true;
			normalBoard.AddComponent<chessboard_decorator>().chessboardComponent = board;
			var white = Put("white_board", 0, 0);
			var area = Put("lines_area", 0, 0, white);
			area.transform.localScale = new Vector3(8, 8, 1);
			whiteBoard = white.AddComponent<activity_37_board>().With("feintLine", FeintLine()).With("linesArea", area);
			var lineHint = new GameObject("line_hint").AddComponent<activity_37_hint>();
			lineHint.enabled = false;
			processor.AddComponent<screen_100>().With("rewardEpisodeForVerticalLines", reward(reward_enum.Game_37_1)).With("rewardEpisodeForHorizontalLines", reward(reward_enum.Game_37_2))
				.With("stageObject", Hidden("stage_100", 0, 0)).With("normalBoard", normalBoard).With("whiteBoard", whiteBoard).With("hint", lineHint)
				.With("normalBoardCellsContainer", cells).enabled = false;

			sceneRoot = Put("scene_100_2", 0, 0);
			var numberPanel = Put("number_panel", 0, 0, sceneRoot);
			var letterPanel = Put("letter_panel", 0, 0, sceneRoot);
			letterSideBar = Put("letter_side_bar", 0, 0, sceneRoot);
			numbers = Symbols("number", numberPanel, 6);
			letters = Symbols("letter", letterPanel, -6);
			// Rank place i is at (-4.5, i - 3.5), left of the board, and file place i at (i - 3.5,
			// -4.5), below it.
			numberPlaces = Enumerable.Range(0, 8).Select(i => Put("rank" + i, -4.5f, i - 3.5f, sceneRoot).transform).ToArray();
			letterPlaces = Enumerable.Range(0, 8).Select(i => Put("file" + i, i - 3.5f, -4.5f, sceneRoot).transform).ToArray();
			var highlight = processor.AddComponent<highlight_game_objects_hint>().With("targetSuppliers", new System.Collections.Generic.List<AbstractHighlightableObjectsSupplier>());
			highlight.enabled = false;
			var animator = sceneRoot.AddComponent<Animator>();
			animator.enabled = false;
			processor.AddComponent<screen_100_2>().With("rewardEpisodeForDigits", reward(reward_enum.Game_37_3)).With("rewardEpisodeForSymbols", reward(reward_enum.Game_37_4))
				.With("scene", sceneRoot).With("board", normalBoard).With("numberPanel", numberPanel).With("letterPanel", letterPanel)
				.With("numberSideBar", Put("number_side_bar", 0, 0, sceneRoot)).With("letterSideBar", letterSideBar).With("letters", letters).With("numbers", numbers)
				.With("expectedLetterPositions", letterPlaces).With("expectedNumberPositions", numberPlaces).With("sceneAnimator", animator)
				.With("highlightHint", highlight).With("alphabetHint", Hint(processor, "try_rest")).With("countingHint", Hint(processor, "number_rest")).enabled = false;

			var eyes = Put("mouse_eyes", 0, 0, Hidden("mouse_close_up", 0, 0));
			processor.AddComponent<screen_101>().With("mouseCloseUpScene", eyes.transform.parent.gameObject).With("kingCloseUpScene", Hidden("king_close_up", 0, 0))
				.With("mouseEyesAnimator", eyes.AddComponent<Animator>()).enabled = false;
		});

		// The comics play with the music paused; screen_100 plays it again and asks for help.
		Host.RunFrames(3);
		Assert.False(music.enabled);
		Ask("help_me");
		Assert.True(lady.activeSelf);
		Assert.True(music.enabled && music.GetComponent<AudioSource>().isPlaying);

		// Vertical lines: the half, the quarters (after a stroke begun in the middle of a line), the eighths.
		Ask("divide_half");
		Stroke(whiteBoard.getVerticalLines(3)[0]);
		Ask("divide_again");
		Stroke(whiteBoard.getVerticalLines(1)[0], false);
		Assert.Equal(2, AudioSource.requests.Count(r => r == "divide_half"));
		foreach (var line in whiteBoard.getVerticalLines(1, 5)) Stroke(line);
		Ask("one_more_time");
		foreach (var line in whiteBoard.getVerticalLines(0, 2, 4, 6)) Stroke(line);
		Ask("left_right");
		Stroke(whiteBoard.getHorizontalLines(3)[0]);
		Ask("divide_more");
		foreach (var line in whiteBoard.getHorizontalLines(1, 5)) Stroke(line);
		Ask("divide_more_last");
		foreach (var line in whiteBoard.getHorizontalLines(0, 2, 4, 6)) Stroke(line);
		Assert.Equal(Color.black, whiteBoard.getHorizontalLines(6)[0].GetComponent<SpriteRenderer>().color);

		// The black squares come back in a zigzag, then every square, and the numbers are dragged to
		// the ranks: the third number first is sent back with "try_again".
		Ask("one_more_thing");
		Assert.False(whiteBoard.gameObject.activeSelf);
		// All 64 cells of the normal board are back under its cell parent.
		Assert.Equal(64, board.boardParent.GetComponentsInChildren<chessboard_object_cell>().Length);
		Assert.True(Host.RunUntil(() => Object.FindObjectOfType<activity_37_drag_object>() != null, 30));
		Assert.False(letterSideBar.activeSelf);
		// Number 2 goes to rank place 1, the wrong one.
		Drag(numbers[2], numberPlaces[1]);
		Ask("try_again");
		Host.RunSeconds(2);
		// Number 2 is back where Symbols put it: x 6 and y 2 - 3.5 = -1.5.
		Assert.Equal(new Vector3(6, -1.5f, 0), numbers[2].transform.position);
		DragAll(numbers, numberPlaces);
		Ask("name_files");
		Assert.True(board.genericNumbers().All(n => n.activeSelf));
		DragAll(letters, letterPlaces);
		Ask("make_team");
		Assert.True(board.genericLetters().All(n => n.activeSelf));
		Assert.False(letterSideBar.activeSelf);

		// The story ends by naming theme 6 as the next scene, with a limit of 30.
		Assert.True(Host.RunUntil(() => NextScene() != null, 30));
		Assert.Equal("gf_p2theme6", NextScene());
		// Two games for lines, one for digits and one for symbols must all be marked as rewarded.
		Assert.True(new[] { reward_enum.Game_37_1, reward_enum.Game_37_2, reward_enum.Game_37_3, reward_enum.Game_37_4 }.All(RewardsService.isAlreadyRewarded));
	}
}
