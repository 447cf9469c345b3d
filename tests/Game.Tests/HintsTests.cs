/*
 * Builds the hint button, hint_system and set_hint_episode around a chosen hint, then checks two
 * compound hints. The first is a group that lights the pieces beside the board and speaks, and a
 * tap switches it off. The second is a sequence that shows an arrow for a second and then speaks,
 * and a press midway restarts it.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class HintsTests : SceneTest
{
	// The hint button at (5, 0) and the hint system; set_hint_episode gives it the hints when the scene starts.
	// The button answers the release, so its press is not the click that ends a hint.
	internal static void HintSystem(params AbstractHint[] hints)
	{
		var buttonObject = new GameObject("hint_button");
		buttonObject.AddComponent<BoxCollider2D>();
		buttonObject.transform.position = new Vector3(5, 0, 0);
		var hintButton = buttonObject.AddComponent<button>();
		hintButton.handleOnlyReleaseOfButton = true;
		new GameObject("hint_system").AddComponent<hint_system>().With("hintButton", hintButton);
		new GameObject("set_hints").AddComponent<set_hint_episode>().With("hints", hints);
	}

	internal static void MainCamera()
	{
		var camera = new GameObject("camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		camera.transform.position = new Vector3(0, 0, -10);
	}

	/// <summary>
	/// A visual_manager for the given theme number, through which the sound hints speak.
	/// </summary>
	internal static visual_manager Voice(string theme)
	{
		var voice = new GameObject("visual_manager").AddComponent<visual_manager>();
		voice.themeNumber = theme;
		return voice;
	}

	[Fact]
	public void TheHintButtonHighlightsThePiecesBesideTheBoardWithItsSoundUntilAClickAndWorksAgain()
	{
		board_2D_service board = null;
		GameObject rook = null, rookLit = null, marker = null, markerLit = null;
		Host.Build(() =>
		{
			MainCamera();
			var voice = Voice("1");
			var boardObject = new GameObject("board");
			board = boardObject.AddComponent<board_2D_service>();
			var square = new GameObject("square");
			square.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("square");
			boardObject.AddComponent<board_2D_script>().squaresPrefabs = new[] { square };
			rook = Piece("rook", out rookLit);
			marker = Piece("marker", out markerLit);
			// The marker is a Target while the rook stays a Rook, and only the rook is expected to
			// light.
			marker.GetComponent<chess_piece>().type = chess_piece.Types.Target;
			var outside = new GameObject("outside").AddComponent<chess_pieces_outside_of_board_supplier>().With("boardService", board);
			outside.With("filterableGameObjects", new List<GameObject> { rook, marker });

			var hints = new GameObject("hints");
			var highlight = hints.AddSwitchedOff<highlight_game_objects_hint>().With("targetSuppliers", new List<AbstractHighlightableObjectsSupplier> { outside });
			highlight.With("targetGameObjects", new List<GameObject>());
			var sound = hints.AddSwitchedOff<sound_hint>().With("visualManager", voice).With("sound", "hint_pieces_outside");
			var group = hints.AddSwitchedOff<hints_group>().With("hints", new List<AbstractHint> { highlight, sound });
			// The mouse click deactivator is what ends the group on the tap beside the button.
			group.hintDeactivators = new List<HintDeactivator> { hints.AddComponent<mouse_click_hint_deactivator>() };
			HintSystem(group);
		});
		// The board's squares are made only here, after the scene is built, and one frame passes
		// before the first press.
		board.CreateBoard(board.GetComponent<board_2D_script>());
		Host.Frame();

		Host.Click(new Vector3(5, 0, 0));
		Host.Frame();
		Assert.True(rookLit.activeSelf);
		Assert.False(markerLit.activeSelf);
		// One press and one frame light the rook and request the group's sound exactly once.
		Assert.Equal(new[] { "hint_pieces_outside" }, AudioSource.requests);

		// Tapping beside the button turns the hint off, though its sound is still playing.
		Host.Click(new Vector3(-5, 3, 0));
		Assert.False(rookLit.activeSelf);
		Assert.False(Object.FindObjectOfType<visual_manager>().isPlaying("hint_pieces_outside"));

		Host.Click(new Vector3(5, 0, 0));
		Host.Frame();
		Assert.True(rookLit.activeSelf);
		// The second press lights the rook again and requests the sound a second time, so the
		// group can be used more than once.
		Assert.Equal(2, AudioSource.requests.Count);
	}

	[Fact]
	public void AHintSequenceShowsTheArrowThenSaysItsHintAndAPressMidwayStartsItAgain()
	{
		GameObject arrow = null;
		hints_sequence sequence = null;
		Host.Build(() =>
		{
			MainCamera();
			var voice = Voice("1");
			arrow = new GameObject("arrow");
			arrow.SetActive(false);
			var hints = new GameObject("hints");
			var show = hints.AddSwitchedOff<enable_game_object_hint>().With("target", arrow);
			// The arrow stays for one second before the sequence moves on to the sound.
			show.delayToDisable = 1;
			var sound = hints.AddSwitchedOff<sound_hint>().With("visualManager", voice).With("sound", "hint_pieces_outside");
			sequence = hints.AddSwitchedOff<hints_sequence>().With("hints", new List<AbstractHint> { show, sound });
			HintSystem(sequence);
		});
		Host.Frame();

		Host.Click(new Vector3(5, 0, 0));
		Assert.True(arrow.activeSelf);
		Host.RunSeconds(0.6f);
		// Pressed again before the arrow's second is up: the sequence starts over with the arrow.
		Host.Click(new Vector3(5, 0, 0));
		// This is 0.6 s after the restart, still inside the arrow's second, so no sound yet.
		Host.RunSeconds(0.6f);
		Assert.True(arrow.activeSelf);
		Assert.Empty(AudioSource.requests);

		// At 1.1 s after the restart the arrow is gone and the sound has been requested once; the
		// first press never reached its sound.
		Host.RunSeconds(0.5f);
		Assert.False(arrow.activeSelf);
		Assert.Equal(new[] { "hint_pieces_outside" }, AudioSource.requests);
		Assert.True(sequence.enabled);
		Host.RunSeconds(1.2f);
		// The sequence is still enabled just after its sound starts and is off 1.2 s later.
		Assert.False(sequence.enabled);
	}

	// A piece beside the board that shows its "highlight" child when highlighted.
	static GameObject Piece(string name, out GameObject lit)
	{
		var piece = new GameObject(name);
		piece.AddComponent<chess_piece>().type = chess_piece.Types.Rook;
		lit = new GameObject("highlight");
		lit.transform.parent = piece.transform;
		// highlight_switcher gets the child as its highlight state, so the tests read lighting
		// from lit.activeSelf.
		piece.AddComponent<highlight_switcher>().With("highlightState", lit);
		return piece;
	}
}
