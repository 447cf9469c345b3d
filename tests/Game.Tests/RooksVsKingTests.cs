using System.Linq;
using UnityEngine;
using Xunit;

public class RooksVsKingTests : BoardScene
{
	rooks_vs_king_chessgame game;
	GameObject hiddenOnLoss;

	public RooksVsKingTests() { theme = "20"; }

	// The rooks game's scene: the board with the child's black rooks, the computer's analyzers, the
	// yes/no window prefab and the episode, which sets up the board from its setups on Start.
	void BuildGame(params string[] placements)
	{
		BuildBoard();
		mover.pieceColorToMove = chess_piece.Colors.Black;
		Host.Build(() =>
		{
			var setup = board.gameObject.AddComponent<board_2D_setup_script>();
			setup.boardObjectsPrefabs = board.GetComponent<board_2D_setup_script>().boardObjectsPrefabs;
			setup.boardObjectsPositions = Placements(placements);
			var bot = new GameObject("bot");
			var decisions = bot.AddComponent<ChessMoveDecisionMaker>();
			decisions.With("analyzers", new AbstractAnalyzer[] { bot.AddComponent<check_checkmate>(), bot.AddComponent<check_stalemate>(), bot.AddComponent<check_king_takes>(), bot.AddComponent<king_move_to_rook>(), bot.AddComponent<RandomMoveAnalyzer>() });
			decisions.With("boardService", board);
			decisions.With("validator", validator);

			// A prefab is not in the scene: it waits under an inactive holder.
			var prefabs = new GameObject("prefabs");
			prefabs.SetActive(false);
			var window = new GameObject("yes_no_window");
			window.transform.SetParent(prefabs.transform, false);
			var script = window.AddComponent<yes_no_window>();
			script.With("okButton", Button("yes", new Vector3(-2, -30, 0), window.transform));
			script.With("noButton", Button("no", new Vector3(2, -30, 0), window.transform));

			game = new GameObject("game").AddComponent<rooks_vs_king_chessgame>();
			game.With("yesNoWindowPrefab", window);
			hiddenOnLoss = new GameObject("hiddenOnLoss");
			game.With("whatToDisableIfSkipAndLost", new System.Collections.Generic.List<GameObject> { hiddenOnLoss });
			game.With("objects_service", objects);
			game.With("move_service", mover);
			game.With("initialSetup", setup);
			game.With("decisionMakerScript", decisions);
			game.With("visualManager", voice);
			game.With("playOnCheck", "rooks_check");
			game.With("playOnCapture", "rooks_capture");
			game.With("playOnStale", "rooks_stalemate");
			game.With("setups", new[] { setup });
		});
	}

	static button Button(string name, Vector3 position, Transform parent)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.transform.localPosition = position;
		go.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(name);
		go.AddComponent<BoxCollider2D>();
		return go.AddComponent<button>();
	}

	[Fact]
	public void TheChildMatesWithTwoRooksIsAskedToPlayAgainAndYesSetsUpTheBoardAnew()
	{
		BuildGame("h1 wK", "a2 bR", "b8 bR");
		Host.RunSeconds(1);
		// The computer's king has one safe square.
		Assert.Equal("wK", PieceAt("g1"));

		ClickSquare("b8"); ClickSquare("c7"); Host.RunSeconds(1);
		Assert.Contains("Log: Resource 'try_again' has no descriptions or not found", Host.Log);
		Assert.Equal("bR", PieceAt("b8"));

		ClickSquare("b8"); ClickSquare("b1"); Host.RunSeconds(1);
		Assert.True(yes_no_window.instantiated());
		Assert.Equal("play_more", voice.currentPlayingId());

		Host.Click(new Vector3(-2, -30, 0));
		Host.RunSeconds(2);
		Assert.False(yes_no_window.instantiated());
		// The board is set up anew and the new game has begun with the king's move.
		Assert.Equal("bR", PieceAt("b8"));
		Assert.Null(PieceAt("b1"));
		Assert.Equal("wK", PieceAt("g1"));
		Assert.True(mover.enabled);
	}

	[Fact]
	public void AStalemateIsToldByItsClipThenThePromptComesAndNoAfterItEndsTheEpisode()
	{
		BuildGame("h2 wK", "g8 bR", "a3 bR");
		Host.RunSeconds(1);
		Assert.Equal("wK", PieceAt("h1"));

		ClickSquare("a3"); ClickSquare("a2");
		Assert.True(Host.RunUntil(() => voice.currentPlayingId() == "rooks_stalemate", 2));
		Assert.False(yes_no_window.instantiated());
		Assert.True(Host.RunUntil(() => yes_no_window.instantiated(), 3));

		Host.Click(new Vector3(2, -30, 0));
		Assert.True(game.IsEpisodeFinished());
		Assert.False(hiddenOnLoss.activeSelf);
	}

	[Fact]
	public void ARookLeftUndefendedIsTakenAndTheCaptureClipPlaysBeforeThePrompt()
	{
		BuildGame("h1 wK", "a2 bR", "b8 bR");
		Host.RunSeconds(1);
		ClickSquare("a2"); ClickSquare("g2");
		Assert.True(Host.RunUntil(() => voice.currentPlayingId() == "rooks_capture", 2));
		Assert.Equal("wK", PieceAt("g2"));
		Assert.False(yes_no_window.instantiated());
		Assert.True(Host.RunUntil(() => yes_no_window.instantiated(), 2));
		Assert.False(mover.enabled);
	}

	chessboard_object chessboard;
	piece_configuration pieces;
	GUIText text;

	// The older game on piece_configuration: the king moves at random, the child picks a rook and
	// its square; a check, a mate or a stalemate is told by text and the board is set up again.
	// The king stands on the first square, the rooks on the others.
	void BuildOlderGame(params string[] squares)
	{
		Host.Build(() =>
		{
			new GameObject("camera") { tag = "MainCamera" }.AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
			chessboard = new GameObject("chessboard").AddComponent<chessboard_object>();
			chessboard.boardParent = chessboard.transform;
			chessboard.whiteCellSprite = Resources.Load<Sprite>("white_cell");
			chessboard.blackCellSprite = Resources.Load<Sprite>("black_cell");
			chessboard.touchable = true;
			pieces = chessboard.gameObject.AddComponent<piece_configuration>();
			pieces.chessboardComponent = chessboard;
			pieces.pieceSprites = new Sprite[14];
			pieces.initialPieces = squares.Select((square, i) => i == 0 ? piece_object.Piece.WhiteKing : piece_object.Piece.BlackRook).ToArray();
			pieces.initialPositions = squares;
			pieces.moveDuration = 0.3f;
			var decorator = chessboard.gameObject.AddComponent<chessboard_decorator>();
			decorator.chessboardComponent = chessboard;
			text = new GameObject("text").AddComponent<GUIText>();
			var game = chessboard.gameObject.AddComponent<rooks_vs_king>();
			game.configurationComponent = pieces;
			game.decoratorComponent = decorator;
			game.text = text;
		});
	}

	[Fact]
	public void TheOlderGameTellsTheChildsCheckAndSetsTheBoardUpAgain()
	{
		BuildOlderGame("e1", "a8", "h8");
		System.Action<string> click = cell => Host.Click(chessboard.getPosition(chessboard.fromString(cell)));
		Host.RunSeconds(1);
		var king = pieces.getConfiguration().Find(x => x.piece == piece_object.Piece.WhiteKing).position;
		Assert.NotEqual("d5", king.ToString());

		click("a7"); click("b6"); Host.RunSeconds(1);
		Assert.Equal(piece_object.Piece.BlackRook, pieces.getPiece("a7"));
		Assert.Equal("", text.text ?? "");
		Assert.NotNull(GameObject.Find("generic_glow"));   // the rook stays picked, its squares lit

		click("a" + (king.y + 1));
		Host.Frame();
		Assert.Equal("check", text.text);
		Host.RunSeconds(3.5f);
		Assert.Equal("", text.text);
		Assert.Equal(piece_object.Piece.BlackRook, pieces.getPiece("a7"));
	}

	[Fact]
	public void TheOlderGameGoesOnWhenTheKingsOwnMoveLeavesItNoSafeSquare()
	{
		// Setting up puts the king on d5, in the a5 rook's line; with this seed it steps to d6, where
		// every square around is watched. The child is to move: no stalemate, the game goes on.
		BuildOlderGame("h2", "a8", "c1", "e1", "a5", "h8");
		Random.seed = 0;
		Host.RunSeconds(1);
		Assert.Equal("", text.text ?? "");
		Assert.Equal("d6", pieces.getConfiguration().Find(x => x.piece == piece_object.Piece.WhiteKing).position.ToString());
	}
}
