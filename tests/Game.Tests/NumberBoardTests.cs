/*
 * Builds the part 2, theme 6 board: an inactive root holding the square and numbered-piece
 * templates, a board_2D_service filled by p2t6_init_board, the numbers, material-highlight and
 * frame-label services wired to it, and a scene_processor that the test fills. One test runs the
 * show, fill, pattern and diagonal episodes in sequence on an 8 x 8 board. The other plays
 * activity 38 on a 2 x 2 board, answering through native_keyboard and checking speech, highlights
 * and the written sums. The fields hold the services of the latest build for the helpers and the
 * asserts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Part 2 theme 6: the number board (p2t6_*) and activity 38 on it.
public class NumberBoardTests : SceneTest
{
	board_2D_service board;
	board_2D_numbers_service numbers;
	board_2D_material_highlight_service highlights;
	frame_numbers frame;
	visual_manager voice;
	/// <summary>
	/// Compared by reference with Assert.Same, so each assert checks that this very material was
	/// put on a square.
	/// </summary>
	readonly Material lit = new Material("lit");

	// A numbered piece (tappable) or a frame label, with a normal and a highlighted text.
	static GameObject NumberPiece(Transform prefabs, bool tappable)
	{
		var piece = new GameObject("number");
		piece.transform.SetParent(prefabs, false);
		piece.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("number");
		if (tappable)
		{
			piece.AddComponent<BoxCollider2D>();
			piece.AddComponent<chess_piece>();
		}
		var texts = new[] { "normal", "highlighted" }.Select(n =>
		{
			var text = new GameObject(n);
			text.transform.SetParent(piece.transform, false);
			text.AddComponent<TextMesh>();
			return text;
		}).ToArray();
		// The highlighted text starts hidden; Lit reads its active state.
		texts[1].SetActive(false);
		piece.AddComponent<chess_piece_with_number>().With("normalText", texts[0]).With("highlightText", texts[1]);
		return piece;
	}

	// What the theme's scene holds: the camera, the narrator, a size x size board that p2t6_init_board
	// fills with blank numbered pieces, its number, highlight and frame services, then the scene's own scripts.
	void BuildNumberBoard(int size, System.Action<GameObject> scene)
	{
		Host.Build(() =>
		{
			HintsTests.MainCamera();
			voice = HintsTests.Voice("6");
			voice.partNumber = 2;
			var prefabs = new GameObject("prefabs");
			// Kept inactive so the templates placed under it stay out of the running scene.
			prefabs.SetActive(false);
			var square = new GameObject("square");
			square.transform.SetParent(prefabs.transform, false);
			square.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("square");
			var piece = NumberPiece(prefabs.transform, true);
			var boardObject = new GameObject("board");
			board = boardObject.AddComponent<board_2D_service>();
			var script = boardObject.AddComponent<board_2D_script>();
			script.squaresPrefabs = new[] { square };
			script.horizontalSquaresAmount = script.verticalSquaresAmount = size;
			var setup = boardObject.AddComponent<board_2D_setup_script>();
			setup.boardObjectsPrefabs = new[] { piece };
			boardObject.AddComponent<p2t6_init_board>().With("boardService", board).With("boardScript", script).With("boardSetupScript", setup);
			numbers = boardObject.AddComponent<board_2D_numbers_service>();
			numbers.boardService = board;
			highlights = boardObject.AddComponent<board_2D_material_highlight_service>().With("boardService", board);
			// Frame labels use a piece with no collider or chess_piece, so they cannot be tapped.
			frame = new GameObject("frame").AddComponent<frame_numbers>().With("numberPrefab", NumberPiece(prefabs.transform, false)).With("boardService", board).With("numberPositionOffset", new Vector2(1, 1));
			scene(new GameObject("scene_processor"));
		});
		Host.Frame();
	}

	int NumberAt(uint x, uint y) { return board.GetBoardObject(x, y).GetComponent<chess_piece_with_number>().getNumber(); }

	/// <summary>
	/// GetComponentInChildren skips inactive objects by default, so while the highlighted text is
	/// hidden this reads the normal text.
	/// </summary>
	string TextAt(uint x, uint y) { return board.GetBoardObject(x, y).GetComponentInChildren<TextMesh>().text; }

	bool Lit(chess_piece_with_number label) { return label.transform.Find("highlighted").gameObject.activeSelf; }

	static T Episode<T>(string name) where T : AbstractEpisode { return new GameObject(name).AddComponent<T>(); }

	[Fact]
	public void TheBoardIsNumberedWithTheSumsAndThePatternSaysTheSumsOfItsSquaresOnTheDiagonal()
	{
		BuildNumberBoard(8, processor =>
		{
			var show = Episode<p2t6_show_num_sequence>("show").With("leftNumSound", "1").With("bottomNumSound", "plus_3").With("sumSound", "4")
				.With("visualManager", voice).With("frameNumbers", frame).With("bottomNumber", 3).With("boardNumbersService", numbers);
			var fill = Episode<p2t6_fill_board_numbers>("fill").With("boardNumbersService", numbers);
			var pattern = Episode<p2t6_pattern_episode>("pattern").With("visualManager", voice).With("numberService", numbers).With("numberPositions", new[] { "a1", "c1" });
			var diagonal = Episode<p2t6_diagonal_sequence>("diagonal").With("diagonalStarts", new[] { "a1", "a2" }).With("diagonalEnds", new[] { "h8", "g8" })
				.With("visualManager", voice).With("highlightService", highlights).With("highlight", lit);
			processor.AddComponent<consecutive_episodes_group>().episodes = new AbstractEpisode[] { show, fill, pattern, diagonal };
		});

		// The sum 1 + 3 is said over the frame labels and written on the bottom row, third column.
		Assert.True(Host.RunUntil(() => AudioSource.requests.Contains("4"), 30));
		Assert.True(Lit(frame.getLeftNumber(1)) && Lit(frame.getBottomNumber(3)));
		Assert.True(Host.RunUntil(() => NumberAt(2, 7) == 4, 10));
		// The next square of the bottom row is still blank, so the shown sum is written before the
		// board fill runs.
		Assert.Equal("", TextAt(3, 7));

		Assert.True(Host.RunUntil(() => AudioSource.requests.Contains("and_here"), 60));
		// Every square holds x + 1 + 8 - y, its column label plus its row's label counted from the
		// bottom. For x = 2, y = 7 this gives 4, the sum said above, and the top-left square (0,
		// 0) gives 9.
		for (uint x = 0; x < 8; x++)
			for (uint y = 0; y < 8; y++)
				Assert.Equal((x + 1 + 8 - y).ToString(), TextAt(x, y));
		// The pattern's "2" and "4" match a1 and c1 as columns 0 and 2 of the bottom row: 0 + 1 +
		// 8 - 7 = 2 and 2 + 1 + 8 - 7 = 4.
		Assert.Equal(new[] { "1", "plus_3", "4", "2", "4", "here", "and_here" }, AudioSource.requests);
		Assert.Same(lit, board.GetSquare(7, 0).renderer.material);
		Assert.Same(lit, board.GetSquare(6, 0).renderer.material);
		// The diagonal leaves the lit material on squares (7, 0) and (6, 0) of the top row, but
		// not on (7, 1).
		Assert.NotSame(lit, board.GetSquare(7, 1).renderer.material);
	}

	// The child taps a square, types on the touch keyboard and presses its Done key.
	void Answer(uint x, uint y, string sum)
	{
		Host.Click(board.GetBoardObject(x, y).transform.position);
		Host.Type(sum);
		// Setting done on the active keyboard takes the place of pressing Done, and the two frames
		// after it let the activity take the answer.
		Object.FindObjectOfType<native_keyboard>().activeKeyboard().done = true;
		Host.RunFrames(2);
	}

	[Fact]
	public void Activity38SaysTheSumForTheHintAndAfterAWrongSumAndTheRightSumsOnEverySquareFinishes()
	{
		activity_38_episode activity = null;
		BuildNumberBoard(2, processor =>
		{
			processor.AddComponent<native_keyboard>();
			processor.AddComponent<chess_piece_selector>();
			activity = processor.AddComponent<activity_38_episode>().With("numberService", numbers).With("boardService", board)
				.With("frameNumbers", frame).With("highlightService", highlights).With("highlightMaterial", lit);
			var tell = processor.AddComponent<p2t6_tell_sum_script>().With("activity", activity).With("visualManager", voice)
				.With("frameNumbers", frame).With("highlightService", highlights).With("highlightMaterial", lit);
			processor.AddComponent<activity_38_incorrect_input_handler>().With("activity", activity).With("tellSumScript", tell).With("visualManager", voice);
			var hint = processor.AddComponent<activity_38_hint>().With("activity", activity).With("tellSumScript", tell);
			hint.enabled = false;
			HintsTests.HintSystem(hint);
		});
		Host.Frame();
		string[] told = { "1", "plus_1", "equals", "2" };

		// The square to fill first is the bottom left one, lit with its row and column labels.
		Assert.Same(lit, board.GetSquare(0, 1).renderer.material);
		Assert.True(Lit(frame.getLeftNumber(1)) && Lit(frame.getBottomNumber(1)) && !Lit(frame.getLeftNumber(2)));
		// After the click at (5, 0), the four clips of the told sum must play and the voice must
		// stop within 20 s.
		Host.Click(new Vector3(5, 0, 0));
		Assert.True(Host.RunUntil(() => AudioSource.requests.Count == 4 && !voice.isPlaying(), 20));
		Assert.Equal(told, AudioSource.requests);

		Answer(0, 1, "3");
		// The wrong sum 3 adds try_again and then the four told clips again, nine requests in all,
		// and it leaves the square's number at 0.
		Assert.True(Host.RunUntil(() => AudioSource.requests.Count == 9 && !voice.isPlaying(), 20));
		Assert.Equal(told.Concat(new[] { "try_again" }).Concat(told), AudioSource.requests);
		Assert.Equal(0, NumberAt(0, 1));

		Answer(0, 1, "2");
		// After the right sum 2 the light moves to (1, 1); the remaining squares are answered in
		// the order (1, 1), (0, 0), (1, 0).
		Assert.Same(lit, board.GetSquare(1, 1).renderer.material);
		Assert.NotSame(lit, board.GetSquare(0, 1).renderer.material);
		Answer(1, 1, "3");
		Answer(0, 0, "3");
		Assert.False(activity.IsEpisodeFinished());
		Answer(1, 0, "4");
		// Only the answer on the last blank square finishes the activity.
		Assert.True(activity.IsEpisodeFinished());
		// On the 2 x 2 board each square holds x + 1 + 2 - y: (0, 0) = 3, (1, 0) = 4, (0, 1) = 2
		// and (1, 1) = 3.
		Assert.Equal(new[] { "3", "4", "2", "3" }, new[] { TextAt(0, 0), TextAt(1, 0), TextAt(0, 1), TextAt(1, 1) });
		// The count is still nine, so right answers request no further clips.
		Assert.Equal(9, AudioSource.requests.Count);
	}
}
