/*
 * Plays the smaller chessboard mini-games through mouse input. Each board test builds a main
 * camera and a chessboard_object with a piece_configuration and a chessboard_decorator, adds one
 * game component inside Host.Build, and then clicks or drags on cell positions while running time
 * so moves and waits finish. Several games are given a disabled never_sleep as nextComponent, and
 * the test checks that it becomes enabled when the game ends. Games with a computer side fix
 * UnityEngine.Random.seed first, so the opponent's moves repeat from run to run. The rook test
 * needs no board and drives its component by messages.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ChessboardGamesTests : SceneTest
{
	/// <summary>
	/// Set by BuildChessboard and read by Click and Drag to turn cell names into world positions.
	/// </summary>
	chessboard_object chessboard;
	piece_configuration configuration;

	// A camera over a touchable chessboard_object with its piece_configuration and decorator.
	chessboard_decorator BuildChessboard()
	{
		// The MainCamera tag makes this camera the one Camera.main finds.
		var camera = new GameObject("camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>().orthographicSize = 6;
		camera.transform.position = new Vector3(0, 0, -10);
		var board = new GameObject("chessboard");
		chessboard = board.AddComponent<chessboard_object>();
		chessboard.boardParent = board.transform;
		chessboard.whiteCellSprite = chessboard.blackCellSprite = Resources.Load<Sprite>("cell");
		chessboard.touchable = true;
		configuration = board.AddComponent<piece_configuration>();
		configuration.chessboardComponent = chessboard;
		// The board starts empty; each game, or the test's own setup, places its pieces.
		configuration.initialPieces = new piece_object.Piece[0];
		// Fifteen piece sprites, loaded by index from Resources.
		configuration.pieceSprites = Enumerable.Range(0, 15).Select(n => Resources.Load<Sprite>("piece" + n)).ToArray();
		configuration.moveDuration = 0.3f;
		var decorator = board.AddComponent<chessboard_decorator>();
		decorator.chessboardComponent = chessboard;
		return decorator;
	}

	/// <summary>
	/// Clicks at the world position of a named cell, such as "e8".
	/// </summary>
	void Click(string cell) { Host.Click(chessboard.getPosition(chessboard.fromString(cell), true)); }

	[Fact]
	public void TheChildsKingLetsTheComputersPawnThroughAndWhiteWinsByAGoal()
	{
		pawn_soccer game = null;
		// Seed 3 fixes the computer's choices, so the pawn's run is the same on every run.
		UnityEngine.Random.seed = 3;
		Host.Build(() =>
		{
			var decorator = BuildChessboard();
			game = chessboard.gameObject.AddComponent<pawn_soccer>();
			game.configurationComponent = configuration;
			game.decoratorComponent = decorator;
			game.text = new GameObject("text").AddComponent<GUIText>();
			game.playScore = new GameObject("score").AddComponent<GUIText>();
			// The warm-up with one white pawn against the child's king: the child plays black.
			game.gameType = pawn_soccer.GameType.WARMUP_1_PAWN_OPPOSITE;
		});
		Host.RunSeconds(1);
		// After a second the warm-up has put the child's king on e8 and left c2 empty.
		Assert.Equal(piece_object.Piece.BlackKing, configuration.getPiece("e8"));
		Assert.Equal(piece_object.Piece.None, configuration.getPiece("c2"));
		// With the king picked, the computer's pawn cannot be picked and pushed to c4.
		Click("e8"); Click("c3"); Click("c4");
		Host.RunSeconds(1);
		Assert.Equal(piece_object.Piece.WhitePawn, configuration.getPiece("c3"));

		// The child picks the king and taps a square two steps away: the king stays.
		Click("e8"); Click("e6");
		Host.RunSeconds(1);
		Assert.Equal(piece_object.Piece.BlackKing, configuration.getPiece("e8"));
		// The king picked again steps aside, and so on while the pawn runs up the c-file.
		for (int turn = 0; turn < 8 && game.playScore.text == "0:0"; turn++)
		{
			var king = configuration.getConfiguration().Find(p => p.piece == piece_object.Piece.BlackKing).position.ToString();
			Click(king); Click(king == "f8" ? "e8" : "f8");
			Host.RunSeconds(1);
		}

		// The pawn that reached the end scored for White and is gone from the board.
		Assert.Equal("White wins", game.playScore.text);
		Assert.DoesNotContain(configuration.getConfiguration(), p => p.piece == piece_object.Piece.WhitePawn);
	}

	[Fact]
	public void AWalkIntoTheObstacleStartsOverAndTakingBothTargetsHandsOnToTheNextPart()
	{
		chess_walking walk = null;
		never_sleep next = null;
		Host.Build(() =>
		{
			walk = BuildChessboard().gameObject.AddComponent<chess_walking>();
			walk.configurationComponent = configuration;
			walk.decoratorComponent = configuration.GetComponent<chessboard_decorator>();
			// The rook starts on a1, the targets stand on a5 and h1, and an obstacle stands on e1.
			walk.mainPiece = piece_object.Piece.WhiteRook;
			walk.initialPiecePlace = new[] { "a1" };
			walk.targetPlaces = new[] { "a5", "h1" };
			walk.targetSprite = new[] { Resources.Load<Sprite>("target"), Resources.Load<Sprite>("target") };
			walk.obstaclePlaces = new[] { "e1" };
			next = new GameObject("next part").AddComponent<never_sleep>();
			next.enabled = false;
			walk.nextComponent = next;
		});
		Host.RunSeconds(0.5f);

		// Moving onto the obstacle starts the walk over: the rook is back on a1 and the obstacle
		// is still on e1.
		Click("a1"); Click("e1"); Host.RunSeconds(1);
		Assert.Equal(piece_object.Piece.WhiteRook, configuration.getPiece("a1"));
		Assert.Equal(piece_object.Piece.Obstacle, configuration.getPiece("e1"));

		foreach (var move in new[] { "a1 a5", "a5 h5", "h5 h1" })
		{
			// Each "from to" string splits into its two cells: "a5 h5" gives "a5" and "h5".
			Click(move.Substring(0, 2)); Click(move.Substring(3)); Host.RunSeconds(1);
		}
		Assert.Equal(piece_object.Piece.None, configuration.getPiece("a5"));
		Assert.Equal(piece_object.Piece.WhiteRook, configuration.getPiece("h1"));
		Assert.DoesNotContain(configuration.getConfiguration(), p => p.piece == piece_object.Piece.Target);
		// With both targets taken, the next part is enabled and the walk disables itself.
		Assert.True(next.enabled);
		Assert.False(walk.enabled);
	}

	[Fact]
	public void PiecesDraggedOntoTheirOwnSquaresStayThereWhileAWrongSquareIsNoPlace()
	{
		pieces_arrange arrange = null;
		never_sleep next = null;
		Host.Build(() =>
		{
			BuildChessboard();
			arrange = chessboard.gameObject.AddComponent<pieces_arrange>();
			arrange.chessboardComponent = chessboard;
			// The rook and knight wait left of the board at x -5.5; the rook's home is a1 and the
			// knight's is b1.
			arrange.piecesTypes = new[] { piece_object.Piece.WhiteRook, piece_object.Piece.WhiteKnight };
			arrange.initialPieces = new[] { Resources.Load<Sprite>("rook"), Resources.Load<Sprite>("knight") };
			arrange.initialPositions = new[] { new Vector3(-5.5f, 2, 0), new Vector3(-5.5f, -2, 0) };
			arrange.targetPositions = new[] { "a1", "b1" };
			next = new GameObject("next part").AddComponent<never_sleep>();
			next.enabled = false;
			arrange.nextComponent = next;
		});
		Host.RunSeconds(0.5f);

		// The rook is dropped on the knight's square first: it is not placed there.
		Drag(new Vector3(-5.5f, 2, 0), "b1");
		// Both generic_piece colliders remain, so neither piece counts as placed.
		Assert.Equal(2, Object.FindObjectsOfType<BoxCollider2D>().Count(c => c.name == "generic_piece"));
		// The rook was left lying where it was dropped on b1, so it is dragged on from that point
		// to a1.
		Drag(chessboard.getPosition(chessboard.fromString("b1")), "a1");
		Drag(new Vector3(-5.5f, -2, 0), "b1");

		// A placed piece no longer has its generic_piece collider; with none left, the next part
		// starts.
		Assert.DoesNotContain(Object.FindObjectsOfType<BoxCollider2D>(), c => c.name == "generic_piece");
		Assert.True(next.enabled);
	}

	/// <summary>
	/// Drags from a world point to the centre of a named cell.
	/// </summary>
	void Drag(Vector3 from, string cell)
	{
		Host.Drag(from, chessboard.getPosition(chessboard.fromString(cell)));
	}

	[Fact]
	public void TheKnightMakesItsMovesWithTheCounterGoingDownAndAnIllegalSquareIsNoMove()
	{
		chess_moves moves = null;
		never_sleep next = null;
		Host.Build(() =>
		{
			BuildChessboard();
			moves = chessboard.gameObject.AddComponent<chess_moves>();
			moves.configurationComponent = configuration;
			moves.pieceToMove = piece_object.Piece.WhiteKnight;
			// The knight has two moves from b1, and boardNumbers holds the sprites 0, 1 and 2 for
			// the counter shown on the board.
			moves.movesNumber = 2;
			moves.initialPlacing = "b1";
			moves.boardNumbers = new[] { "0", "1", "2" }.Select(n => Resources.Load<Sprite>("numbers/" + n)).ToArray();
			next = new GameObject("next part").AddComponent<never_sleep>();
			next.enabled = false;
			moves.nextComponent = next;
		});
		Host.RunSeconds(0.5f);

		// b3 is no knight square from b1, so the knight stays put and no move is used.
		Click("b3"); Host.RunSeconds(1);
		Assert.Equal(piece_object.Piece.WhiteKnight, configuration.getPiece("b1"));
		Click("c3"); Host.RunSeconds(1);
		// After the legal move to c3, the counter sprite shows 1.
		Assert.Equal("1", Object.FindObjectsOfType<SpriteRenderer>().Single(r => r.name == "generic_board_number").sprite.texture.name);
		// d5 from c3 uses the last move: the knight stays there, the next part starts and the
		// number sprite is removed.
		Click("d5"); Host.RunSeconds(1);

		Assert.Equal(piece_object.Piece.WhiteKnight, configuration.getPiece("d5"));
		Assert.True(next.enabled);
		Assert.DoesNotContain(Object.FindObjectsOfType<SpriteRenderer>(), r => r.name == "generic_board_number");
	}

	[Fact]
	public void ThePawnsChildStepsTooFarThenPushesAPawnToTheLastRankAndTheRoundStartsOver()
	{
		pawns_vs_queen game = null;
		// Seed 5 fixes where the computer's queen goes.
		UnityEngine.Random.seed = 5;
		Host.Build(() =>
		{
			var decorator = BuildChessboard();
			// Two white pawns, on a6 and b5, play against a black queen on h1.
			configuration.initialPieces = new[] { piece_object.Piece.WhitePawn, piece_object.Piece.WhitePawn, piece_object.Piece.BlackQueen };
			configuration.initialPositions = new[] { "a6", "b5", "h1" };
			game = chessboard.gameObject.AddComponent<pawns_vs_queen>();
			game.configurationComponent = configuration;
			game.decoratorComponent = decorator;
			game.text = new GameObject("text").AddComponent<GUIText>();
		});
		Host.RunSeconds(0.5f);

		// Two squares ahead is no pawn move: the pawn stays, and is picked again for one step.
		Click("a6"); Click("a8"); Host.RunSeconds(1);
		Assert.Equal(piece_object.Piece.WhitePawn, configuration.getPiece("a6"));
		// The computer's queen cannot be picked and sent along its rank.
		Click("h1"); Click("d1"); Host.RunSeconds(1);
		Assert.Equal(piece_object.Piece.BlackQueen, configuration.getPiece("h1"));
		// A legal one-square step; the two seconds give the queen time for its answer.
		Click("a6"); Click("a7"); Host.RunSeconds(2);
		Assert.Equal(piece_object.Piece.WhitePawn, configuration.getPiece("a7"));
		// The computer's queen, with no pawn to take, has moved off h1.
		Assert.Equal(piece_object.Piece.None, configuration.getPiece("h1"));
		Click("a7"); Click("a8"); Host.RunSeconds(1);
		// a8 is the last rank, so the child wins.
		Assert.Equal("You win", game.text.text);

		// After the result the board is set up again.
		Host.RunSeconds(4);
		Assert.Equal("", game.text.text);
		Assert.Equal(piece_object.Piece.WhitePawn, configuration.getPiece("a6"));
		Assert.Equal(piece_object.Piece.BlackQueen, configuration.getPiece("h1"));
	}

	[Fact]
	public void KnightsShownOnTheirSquaresAreDraggedHomeWhiteThenBlackAndAWrongSquareLetsGo()
	{
		never_sleep next = null;
		Host.Build(() =>
		{
			var show = BuildChessboard().gameObject.AddComponent<pieces_show_place>();
			show.chessboardDecorator = show.GetComponent<chessboard_decorator>();
			show.targetWhitePiece = piece_object.Piece.WhiteKnight;
			show.pieceSprites = Enumerable.Range(0, 12).Select(n => Resources.Load<Sprite>("piece" + n)).ToArray();
			// From the drags below, the white knights wait on the left at x -5.5 and the black
			// ones on the right at x 5.5.
			show.initialPositions = new[] { new Vector3(5.5f, 2, 0), new Vector3(5.5f, 1, 0), new Vector3(-5.5f, -2, 0), new Vector3(-5.5f, -1, 0) };
			show.waitDuration = 1;
			next = new GameObject("next part").AddComponent<never_sleep>();
			next.enabled = false;
			show.nextComponent = next;
		});
		Host.RunSeconds(0.5f);
		// The rooks stand home as a demo, and the knights' squares glow.
		Assert.Equal(4, Object.FindObjectsOfType<SpriteRenderer>().Count(r => r.name == "generic_glow"));
		// After waitDuration the pieces can be dragged.
		Host.RunSeconds(1);

		// A white knight dropped on the black knight's square is let go where it fell.
		Drag(new Vector3(-5.5f, -2, 0), "b8");
		Drag(chessboard.getPosition(chessboard.fromString("b8")), "b1");
		Drag(new Vector3(-5.5f, -1, 0), "g1");
		// Both white knights are home but the black ones are not yet, so the next part is still
		// off.
		Assert.False(next.enabled);
		Drag(new Vector3(5.5f, 2, 0), "b8");
		Drag(new Vector3(5.5f, 1, 0), "g8");
		Host.Frame();

		Assert.True(next.enabled);
		// Every piece's cell is collected: the rooks on the corners and the knights on the b and g
		// files.
		var placed = Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.name == "generic_piece").Select(r => chessboard.getCell(r.transform.position).ToString());
		Assert.Equal(new[] { "a1", "a8", "b1", "b8", "g1", "g8", "h1", "h8" }, placed.OrderBy(c => c));
	}

	[Fact]
	public void TheMoveTestSlidesThePawnUpTwoSquaresAndTakesTheMiddleGlowAway()
	{
		Host.Build(() =>
		{
			var decorator = BuildChessboard();
			// Label sprites for letters and numbers give the board its genericLetters objects.
			chessboard.letterSprites = chessboard.numberSprites = Enumerable.Range(0, 8).Select(n => Resources.Load<Sprite>("label" + n)).ToArray();
			configuration.initialPieces = new[] { piece_object.Piece.WhitePawn };
			configuration.initialPositions = new[] { "e2" };
			decorator.gameObject.AddComponent<move_test>().configuration = configuration;
		});
		Host.Frame();
		// At the start two glows show and genericLetters()[1] is red.
		Assert.Equal(2, Object.FindObjectsOfType<SpriteRenderer>().Count(r => r.name == "generic_glow"));
		Assert.Equal(Color.red, chessboard.genericLetters()[1].GetComponent<SpriteRenderer>().color);
		Host.RunSeconds(1);

		// One second later the pawn has slid to e4, and the single glow left stands on e4.
		Assert.Equal(piece_object.Piece.WhitePawn, configuration.getPiece("e4"));
		var glow = Object.FindObjectsOfType<SpriteRenderer>().Single(r => r.name == "generic_glow");
		Assert.Equal(chessboard.getPosition(chessboard.fromString("e4")), glow.transform.position);
	}

	[Fact]
	public void TheRookHidesAfterItsThirdShotAndShowsWhatComesNext()
	{
		// Three IncreaseShots messages deactivate the rook's object and activate switchTo.
		var rook = new GameObject("rook").AddComponent<shooting_rook>();
		rook.switchTo = new GameObject("next");
		rook.switchTo.SetActive(false);
		// The shots come from the scene's animation, as the host would send them.
		rook.SendMessage("IncreaseShots"); rook.SendMessage("IncreaseShots");
		Assert.True(rook.gameObject.activeSelf);
		rook.SendMessage("IncreaseShots");
		Assert.False(rook.gameObject.activeSelf);
		Assert.True(rook.switchTo.activeSelf);
	}
}
