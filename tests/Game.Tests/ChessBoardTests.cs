/*
 * Drives the 2D chess board scene through its helpers: BuildBoard sets up a position from "square
 * colour-kind" strings, and then each test checks moves with the validator, asks the check, mate
 * and stalemate deciders directly, or clicks squares and runs time so the move animations finish.
 * Every test calls BuildBoard before its asserts. The later tests add an episode component (board
 * creation, targets, click exercise) on the board object that reads the shared board, validator,
 * counter and voice fields. The tests then play these episodes by clicks until IsEpisodeFinished
 * reports the end.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ChessBoardTests : BoardScene
{
	[Fact]
	public void EachPieceKindMovesByItsOwnRules()
	{
		// Besides the kings, the white pawns on d2 and e2 stand in the way of the queen and
		// bishop, and the black pawn on f3 gives the knight and the e2 pawn something to capture.
		BuildBoard("e1 wK", "d1 wQ", "a1 wR", "c1 wB", "g1 wN", "e2 wP", "d2 wP", "e8 bK", "d7 bP", "f3 bP");

		// d1 to d3 is refused as well as d1 to d7, so the blocking pawn on d2 stops the queen at
		// every distance beyond it, not only at the far square.
		Assert.True(Valid("d1", "d7") == false && Valid("d1", "b3") && Valid("d1", "d3") == false);   // queen: blocked by d2, diagonal free
		// The path from a1 to e1 passes the white bishop on c1 before it reaches the king, so this
		// refusal holds for either reason.
		Assert.True(Valid("a1", "a8") && !Valid("a1", "b2") && !Valid("a1", "e1"));                  // rook: file free, no diagonal, no own piece
		Assert.True(!Valid("c1", "e3") && !Valid("c1", "c3"));                                        // bishop: blocked by d2, never straight
		// f3 holds a black pawn, so g1 to f3 is a capture; e2 holds a white pawn; g3 is a straight
		// two-square step that no knight can make.
		Assert.True(Valid("g1", "f3") && Valid("g1", "h3") && !Valid("g1", "e2") && !Valid("g1", "g3")); // knight jumps, takes, but not its own
		// From e2 one or two squares ahead are allowed, e5 at three squares is not, and a diagonal
		// step is allowed only onto a black piece: f3 has one, d3 is empty.
		Assert.True(Valid("e2", "e4") && Valid("e2", "e3") && Valid("e2", "f3") && !Valid("e2", "e5") && !Valid("e2", "d3")); // pawn
		Assert.True(Valid("e1", "f2") && !Valid("e1", "e3"));                                        // king: one step
		Assert.False(Valid("d7", "d8"));                                                              // black pawns go toward rank 1
		// d7 counts as Black's starting rank, so the two-square step toward rank 1 is accepted.
		Assert.True(Valid("d7", "d5"));
		// The move list holds square names in chess notation; h3 is an empty square the knight
		// reaches by its jump.
		Assert.Contains("h3", validator.GetPossibleMoves(new board_2D_position("g1")));
	}

	[Fact]
	public void ChecksMateAndStalemateAreToldOnSetPositions()
	{
		// The white queen on g7, guarded by the king on g6, attacks h8, and the black king can
		// neither take it nor step away.
		BuildBoard("h8 bK", "g7 wQ", "g6 wK");
		// With false, the black king is examined.
		Assert.True(check_in_check.kingInCheck(board, false, validator));
		// A fresh check_checkmate component is added for each position, and decide fills the
		// passed ChessMoveDecision for the side named by the bool.
		var mate = board.gameObject.AddComponent<check_checkmate>().decide(board, false, validator, new ChessMoveDecision());
		Assert.Equal(ChessMoveDecision.GameState.MATE_TO_BLACK, mate.gameState);
		Assert.True(mate.isFinal && mate.noMoves);

		// Unprotected, the queen is taken: check, not mate.
		BuildBoard("h8 bK", "g7 wQ", "a1 wK");
		var check = board.gameObject.AddComponent<check_checkmate>().decide(board, false, validator, new ChessMoveDecision());
		// With the white king far away on a1, the black king can take the queen, so only check is
		// reported and the game goes on.
		Assert.Equal(ChessMoveDecision.GameState.CHECK_TO_BLACK, check.gameState);
		Assert.False(check.isFinal);
		Assert.True(Valid("h8", "g7"));

		// Back rank check that the rook on b2 can block: check, not mate.
		BuildBoard("h8 bK", "g7 bP", "h7 bP", "a8 wR", "e1 wK", "b2 bR");
		// To return check here, the decider has to count the rook's b2 to b8 interposition among
		// Black's answers, not only king moves.
		var blocked = board.gameObject.AddComponent<check_checkmate>().decide(board, false, validator, new ChessMoveDecision());
		Assert.Equal(ChessMoveDecision.GameState.CHECK_TO_BLACK, blocked.gameState);

		// The queen on g6 covers g7, g8 and h7 without attacking h8: the king is not in check but
		// has no square.
		BuildBoard("h8 bK", "g6 wQ", "a1 wK");
		Assert.False(check_in_check.kingInCheck(board, false, validator));
		// g8 is refused because the queen covers it, so the validator weighs king moves against
		// attacked squares.
		Assert.False(Valid("h8", "g8"));
		var stalemate = board.gameObject.AddComponent<check_stalemate>().decide(board, false, validator, new ChessMoveDecision());
		Assert.Equal(ChessMoveDecision.GameState.STALEMATE, stalemate.gameState);
		Assert.True(stalemate.isFinal);

		// Both kings are boxed in by their own pieces, but White to move has pawn moves.
		BuildBoard("e1 wK", "d1 wQ", "f1 wB", "d2 wP", "e2 wP", "f2 wP", "e8 bK", "d8 bQ", "f8 bB", "d7 bP", "e7 bP", "f7 bP");
		// With true the stalemate decider looks at White, and PROCESS means play simply continues.
		Assert.Equal(ChessMoveDecision.GameState.PROCESS, board.gameObject.AddComponent<check_stalemate>().decide(board, true, validator, new ChessMoveDecision()).gameState);
	}

	[Fact]
	public void APieceIsMovedByTwoClicksAndAnIllegalSquareIsAnsweredWithTheInvalidMoveSound()
	{
		BuildBoard("e1 wK", "g1 wN", "e8 bK");

		// The first click only selects the knight, which fires its Selected animator trigger.
		ClickSquare("g1");
		Assert.Contains("Selected", board.GetChessPieceAt("g1").GetComponent<Animator>().triggers);
		// g3 is no knight move from g1, so the knight stays, the try_again sound is looked up (the
		// voice logs the lookup), and the move counter stays at 0.
		ClickSquare("g3");
		Host.RunSeconds(1);
		Assert.Equal("wN", PieceAt("g1"));
		Assert.Null(PieceAt("g3"));
		Assert.Contains("Log: Resource 'try_again' has no descriptions or not found", Host.Log);
		Assert.Equal(0, counter.getCounter());

		ClickSquare("g1");
		// f3 is legal: once the animation time has run, the knight sits on f3, centred on that
		// square to three decimal places, and the counter has reached 1.
		ClickSquare("f3");
		Host.RunSeconds(1);
		Assert.Null(PieceAt("g1"));
		Assert.Equal("wN", PieceAt("f3"));
		Assert.Equal(board.GetSquareByPositionInChessNotation("f3").transform.position.x, board.GetBoardObjectByPositionInChessNotation("f3").transform.position.x, 3);
		Assert.Equal(1, counter.getCounter());
		// The lock flags follow the piece: the target square is locked, the emptied source square
		// is not.
		Assert.True(board.GetSquareByPositionInChessNotation("f3").GetComponent<board_2D_square>().locked);
		Assert.False(board.GetSquareByPositionInChessNotation("g1").GetComponent<board_2D_square>().locked);
	}

	[Fact]
	public void AnEnPassantCaptureTakesThePawnAndFreesItsSquare()
	{
		BuildBoard("e1 wK", "e5 wP", "e8 bK", "d7 bP");
		// The king's step e1 to f1 passes the turn to Black.
		ClickSquare("e1"); ClickSquare("f1"); Host.RunSeconds(1);
		// Black's double step, then White takes it in passing.
		ClickSquare("d7"); ClickSquare("d5"); Host.RunSeconds(1);
		// Right after the double step, the e5 pawn may take on d6.
		Assert.True(Valid("e5", "d6"));

		ClickSquare("e5"); ClickSquare("d6"); Host.RunSeconds(1);

		// The pawn lands on d6 while the captured pawn stood on d5, so d5 must be emptied and
		// unlocked and the bP clone destroyed.
		Assert.Equal("wP", PieceAt("d6"));
		Assert.Null(PieceAt("d5"));
		Assert.False(board.GetSquareByPositionInChessNotation("d5").GetComponent<board_2D_square>().locked);
		Assert.DoesNotContain(Object.FindObjectsOfType<chess_piece>(), p => p.name == "bP(Clone)");
	}

	[Fact]
	public void TheBoardCheckSceneStepsThroughCreationSetupAndClearingWithRightClicks()
	{
		BuildBoard();
		// A second board script, 6 squares each way, shares the 8x8 board's square prefabs so
		// BoardCreationTest can step between the two sizes.
		var small = new GameObject("6x6").AddComponent<board_2D_script>();
		small.squaresPrefabs = board.GetComponent<board_2D_script>().squaresPrefabs;
		small.horizontalSquaresAmount = small.verticalSquaresAmount = 6;
		var setup = board.GetComponent<board_2D_setup_script>();
		// From these entries the test later finds a white king on a8 and a black king on h1.
		setup.boardObjectsPositions = new[] { "a8|0", "h1|6" };
		var check = board.gameObject.AddComponent<BoardCreationTest>();
		check.boardService = board;
		check.boardsScripts = new[] { small, board.GetComponent<board_2D_script>() };
		check.boardsSetupScripts = new[] { setup, setup };
		Host.Frame();
		// After one frame the first board in boardsScripts, 6 squares wide, is the active one.
		Assert.Equal(6, board.Width);

		// Each right click advances the check by one step; after this one and a frame the 8x8
		// board's 64 squares exist.
		Host.RightClick();
		Host.Frame();
		Assert.Equal(64, Object.FindObjectsOfType<board_2D_square>().Length);
		// Three more steps place the pieces listed in boardObjectsPositions.
		Host.RightClick(); Host.RightClick(); Host.RightClick();
		Assert.Equal("wK", PieceAt("a8"));
		Assert.Equal("bK", PieceAt("h1"));
		Host.RightClick(); Host.RightClick(); Host.RightClick();
		Assert.False(check.IsEpisodeFinished());
		// This step clears the board, so after a frame no square objects remain, and one more
		// click ends the episode.
		Host.RightClick();
		Host.Frame();
		Assert.Empty(Object.FindObjectsOfType<board_2D_square>());
		Host.RightClick();
		Assert.True(check.IsEpisodeFinished());
	}

	/// <summary>
	/// Builds an expected_targets_episode over the shared services with the given move limit and
	/// target check, and runs a frame so it starts before any click.
	/// </summary>
	expected_targets_episode TargetsEpisode(int maxMovements, bool extendedCheck)
	{
		var settings = new BoardEpisodeExpectedTargetsSettings
		{
			boardService = board, boardObjectsService = objects, movePiecesService = mover, chessMoveValidator = validator,
			pieceMovementsCounter = counter, boardSetupScript = board.GetComponent<board_2D_setup_script>(), maxMovements = maxMovements,
			visualManager = voice, failedMovementSoundID = "try_again", expectedMovesPresenter = new GameObject("moves left").AddComponent<TextMesh>()
		};
		// White is set to move, so the first clicks move White's pieces.
		mover.pieceColorToMove = chess_piece.Colors.White;
		var episode = board.gameObject.AddComponent<expected_targets_episode>();
		episode.With("settings", settings);
		episode.With("extendedCheckForTargetsThatCanNotBeCaptured", extendedCheck);
		Host.Frame();
		return episode;
	}

	[Fact]
	public void TheTargetsAreCollectedWithinTheMovesAndAWrongMoveIsAnswered()
	{
		// The bT pieces are the targets, and the rook gets two moves to take both.
		BuildBoard("a1 wR", "a5 bT", "e5 bT");
		var episode = TargetsEpisode(2, false);

		// b2 is a diagonal square, which a rook cannot reach, so the move is answered with
		// try_again.
		ClickSquare("a1"); ClickSquare("b2"); Host.RunSeconds(1);
		Assert.Contains("Log: Resource 'try_again' has no descriptions or not found", Host.Log);
		ClickSquare("a1"); ClickSquare("a5"); Host.RunSeconds(1);
		// After the capture on a5 the moves-left text reads 1, so the refused b2 move did not use
		// up a move.
		Assert.Equal("1", Object.FindObjectOfType<TextMesh>().text);
		Assert.False(episode.IsEpisodeFinished());
		// The rook takes the last target along rank 5, which finishes the episode.
		ClickSquare("a5"); ClickSquare("e5"); Host.RunSeconds(1);

		Assert.True(episode.IsEpisodeFinished());
		Assert.Equal("wR", PieceAt("e5"));
	}

	[Fact]
	public void TheTargetsGameRestartsWhenAPawnCanNoLongerReachAnyTarget()
	{
		// Past the obstacle on e5 the pawn can never take d6; the target on e8 stands behind it.
		BuildBoard("e2 wP", "e5 bO", "e8 bT", "d6 bT");
		// No move limit is given here, and the extended check for targets that cannot be captured
		// is turned on.
		TargetsEpisode(0, true);

		ClickSquare("e2"); ClickSquare("e3"); Host.RunSeconds(1);

		// After e3 the pawn has no way left to a target, so the game restarts: the pawn is back on
		// e2 and e3 is empty.
		Assert.Equal("wP", PieceAt("e2"));
		Assert.Null(PieceAt("e3"));
	}

	[Fact]
	public void AWrongSquareInTheClickExerciseIsRefusedAndTheRightOneFinishesIt()
	{
		BuildBoard();
		var clicks = board.gameObject.AddComponent<expected_click_on_board_squares_script>();
		// The click script starts with an empty list; the episode itself holds the expected
		// squares c3 and f6.
		clicks.With("squaresExpectingClick", new List<string>());
		var episode = board.gameObject.AddComponent<expected_click_on_squares_episode>();
		episode.With("expectedClickScript", clicks);
		episode.With("squaresExpectingClick", new List<string> { "c3", "f6" });
		episode.With("visualManager", voice);
		episode.With("description", "find_the_square");
		Host.Frame();

		// d4 is not expected: the description voice line is asked for again and the episode goes
		// on.
		ClickSquare("d4");
		Host.RunSeconds(1);
		Assert.Contains("Log: Resource 'find_the_square' has no descriptions or not found", Host.Log);
		Assert.False(episode.IsEpisodeFinished());

		// Clicking f6 alone, without c3, finishes the episode.
		ClickSquare("f6");
		Host.RunSeconds(1);
		Assert.True(episode.IsEpisodeFinished());
	}
}
