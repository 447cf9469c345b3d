/*
 * Builds a complete board scene in one Host.Build call and then creates and sets up the board.
 * Derived tests then check moves with Valid, read pieces with PieceAt and play with ClickSquare.
 * Placements turns readable "square piece" strings into the setup script's square-and-index form,
 * so it and the prefab list both depend on the order of the shared pieces array. The protected
 * fields keep the built services for the tests.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// A test base that builds a board scene and drives it by clicks on squares.
public abstract class BoardScene : SceneTest
{
	// What a board scene holds: a camera, an 8x8 board set up from "square|piece" placements, the move
	// validator, the objects service and the click mover with its invalid-move sound, and the hint system.
	protected board_2D_service board;
	protected chess_move_validator validator;
	protected board_2D_objects_service objects;
	protected move_pieces_service mover;
	protected piece_movements_counter counter;
	protected visual_manager voice;
	/// <summary>
	/// theme and part are read while the board is built, so a derived test sets them before calling
	/// BuildBoard.
	/// </summary>
	protected string theme = "0";
	protected int part = 1;
	/// <summary>
	/// The index of a name here is the prefab index the setup script receives; the first letter
	/// gives the color and the second the type.
	/// </summary>
	static readonly string[] pieces = { "wK", "wQ", "wR", "wB", "wN", "wP", "bK", "bQ", "bR", "bB", "bN", "bP", "bT", "bO" };

	protected void BuildBoard(params string[] placements)
	{
		Host.Build(() =>
		{
			var camera = new GameObject("camera") { tag = "MainCamera" };
			camera.AddComponent<Camera>();
			camera.transform.position = new Vector3(0, 0, -10);
			var square = new GameObject("square");
			square.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("square");
			square.AddComponent<BoxCollider2D>();
			// The square prefab, like the piece prefabs and the hint button, is kept at (100,
			// 100), far from the origin where the camera looks.
			square.transform.position = new Vector3(100, 100, 0);
			var prefabs = pieces.Select(name =>
			{
				var piece = new GameObject(name);
				piece.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(name);
				piece.AddComponent<Animator>();
				var script = piece.AddComponent<chess_piece>();
				script.color = name[0] == 'w' ? chess_piece.Colors.White : chess_piece.Colors.Black;
				// T and O make target and obstacle pieces; any other second letter would throw on
				// the dictionary lookup.
				script.type = new Dictionary<char, chess_piece.Types> { { 'K', chess_piece.Types.King }, { 'Q', chess_piece.Types.Queen }, { 'R', chess_piece.Types.Rook }, { 'B', chess_piece.Types.Bishop }, { 'N', chess_piece.Types.Knight }, { 'P', chess_piece.Types.Pawn }, { 'T', chess_piece.Types.Target }, { 'O', chess_piece.Types.Obstacle } }[name[1]];
				piece.transform.position = new Vector3(100, 100, 0);
				return piece;
			}).ToArray();

			var boardObject = new GameObject("board");
			board = boardObject.AddComponent<board_2D_service>();
			boardObject.AddComponent<board_2D_script>().squaresPrefabs = new[] { square };
			var setup = boardObject.AddComponent<board_2D_setup_script>();
			setup.boardObjectsPrefabs = prefabs;
			setup.boardObjectsPositions = Placements(placements);
			validator = boardObject.AddComponent<chess_move_validator>();
			validator.With("boardService", board);
			objects = boardObject.AddComponent<board_2D_objects_service>();
			objects.boardService = board;
			mover = boardObject.AddComponent<move_pieces_service>();
			mover.With("boardService", board);
			mover.With("boardObjectsService", objects);
			mover.With("moveValidator", validator);
			mover.visualizationsOfChessPiecesSelectionScripts.Add(boardObject.AddComponent<HighlightedChessPieceVisualizationType>());
			counter = boardObject.AddComponent<piece_movements_counter>();
			counter.With("boardObjectsService", objects);
			voice = new GameObject("visual_manager").AddComponent<visual_manager>();
			voice.themeNumber = theme;
			voice.partNumber = part;
			var invalid = boardObject.AddComponent<invalid_move_handler>();
			// Invalid moves are answered with "try_again" through the narrator built from theme
			// and part.
			invalid.With("soundName", "try_again");
			invalid.With("visualManager", voice);
			invalid.With("moveService", mover);
			var hintButton = new GameObject("hint_button");
			hintButton.transform.position = new Vector3(100, 100, 0);
			hintButton.AddComponent<BoxCollider2D>();
			new GameObject("hint_system").AddComponent<hint_system>().With("hintButton", hintButton.AddComponent<button>());
		});
		// After the scene objects exist, the squares are created from board_2D_script before the
		// setup script's placements are applied, and then one frame runs.
		board.CreateBoard(board.GetComponent<board_2D_script>());
		board.SetupBoard(board.GetComponent<board_2D_setup_script>());
		Host.Frame();
	}

	// "e1 wK" placements as the setup script spells them: "e1|0".
	protected static string[] Placements(params string[] placements)
	{
		// For "e1 wK" the square is "e1" and "wK" is at index 0, giving "e1|0"; "d8 bQ" gives
		// "d8|7". A name not in the array gives index -1.
		return placements.Select(p => p.Substring(0, 2) + "|" + System.Array.IndexOf(pieces, p.Substring(3))).ToArray();
	}

	protected bool Valid(string from, string to) { return validator.isValid(new board_2D_position(from), new board_2D_position(to)); }

	protected string PieceAt(string square)
	{
		var piece = board.GetChessPieceAt(square);
		// A name such as "wK(Clone)" reads as "wK"; an empty square gives null.
		return piece == null ? null : piece.name.Replace("(Clone)", "");
	}

	protected void ClickSquare(string square) { Host.Click(board.GetSquareByPositionInChessNotation(square).transform.position); }
}
