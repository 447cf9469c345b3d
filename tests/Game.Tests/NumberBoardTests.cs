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
	readonly Material lit = new Material("lit");

	// A numbered piece or frame label: a tappable piece with a normal and a highlighted text.
	static GameObject NumberPiece(Transform prefabs)
	{
		var piece = new GameObject("number");
		piece.transform.SetParent(prefabs, false);
		piece.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("number");
		piece.AddComponent<BoxCollider2D>();
		piece.AddComponent<chess_piece>();
		var texts = new[] { "normal", "highlighted" }.Select(n =>
		{
			var text = new GameObject(n);
			text.transform.SetParent(piece.transform, false);
			text.AddComponent<TextMesh>();
			return text;
		}).ToArray();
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
			prefabs.SetActive(false);
			var square = new GameObject("square");
			square.transform.SetParent(prefabs.transform, false);
			square.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("square");
			var piece = NumberPiece(prefabs.transform);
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
			frame = new GameObject("frame").AddComponent<frame_numbers>().With("numberPrefab", NumberPiece(prefabs.transform)).With("boardService", board).With("numberPositionOffset", new Vector2(1, 1));
			scene(new GameObject("scene_processor"));
		});
		Host.Frame();
	}

	int NumberAt(uint x, uint y) { return board.GetBoardObject(x, y).GetComponent<chess_piece_with_number>().getNumber(); }

	string TextAt(uint x, uint y) { return board.GetBoardObject(x, y).GetComponentInChildren<TextMesh>().text; }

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
		Assert.True(frame.getLeftNumber(1).transform.Find("highlighted").gameObject.activeSelf);
		Assert.True(frame.getBottomNumber(3).transform.Find("highlighted").gameObject.activeSelf);
		Assert.True(Host.RunUntil(() => NumberAt(2, 7) == 4, 10));
		Assert.Equal("", TextAt(3, 7));

		Assert.True(Host.RunUntil(() => AudioSource.requests.Contains("and_here"), 60));
		for (uint x = 0; x < 8; x++)
			for (uint y = 0; y < 8; y++)
				Assert.Equal((x + 1 + 8 - y).ToString(), TextAt(x, y));
		Assert.Equal(new[] { "1", "plus_3", "4", "2", "4", "here", "and_here" }, AudioSource.requests);
		Assert.Same(lit, board.GetSquare(7, 0).renderer.material);
		Assert.Same(lit, board.GetSquare(6, 0).renderer.material);
		Assert.NotSame(lit, board.GetSquare(7, 1).renderer.material);
	}
}
