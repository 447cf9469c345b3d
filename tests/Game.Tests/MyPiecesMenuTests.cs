/*
 * Builds a puzzle scene whose episodes_manager holds one disabled prepare_data_for_my_pieces_menu
 * episode for puzzle 2 and names the my-pieces menu as the next scene. The menu itself comes from
 * BuildMenu, registered under "menu_my_pieces" so that loading that level runs it. The test then
 * steps time and checks the locks, the sounds, the arrow and which button loads a scene.
 */
using UnityEngine;
using Xunit;

public class MyPiecesMenuTests : SceneTest
{
	// A puzzle's button in the menu: a lock over it, an arrow shown later, input off until unlocked.
	static void PuzzleButton(string name, float x)
	{
		var go = new GameObject(name);
		go.transform.position = new Vector3(x, 0, 0);
		go.AddComponent<BoxCollider2D>();
		var button = go.AddComponent<menu_my_pieces_button>();
		button.lockComponent = new GameObject(name + "_lock");
		button.lockComponent.AddComponent<Animator>();
		button.arrowComponent = new GameObject(name + "_arrow");
		// The arrow starts inactive, and GameObject.Find only finds active objects, so the test
		// finding it by name shows that the menu has revealed it.
		button.arrowComponent.SetActive(false);
		// Both buttons target MapPart1, so the level loaded after a click tells which button
		// accepted it.
		button.With("sceneToLoad", scenes_enum.MapPart1);
		button.enabled = false;
	}

	static void BuildMenu()
	{
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		var menu = new GameObject("menu");
		var sounds = menu.AddComponent<visual_manager>();
		sounds.enabled = false;
		var manager = menu.AddComponent<episodes_manager>();
		manager.episodes = new AbstractEpisode[0];
		manager.enabled = false;
		menu.AddComponent<menu_init>().visualManager = sounds;
		PuzzleButton("puzzle_1", -2);
		PuzzleButton("puzzle_2", 2);
	}

	[Fact]
	public void AfterPuzzleTwoTheMenuShowsPuzzleOneOpenUnlocksPuzzleTwoAndOnlyItTakesTheChildOn()
	{
		Host.RegisterScene("menu_my_pieces", BuildMenu);
		Host.Build(() =>
		{
			var scene = new GameObject("puzzle_scene");
			var prepare = scene.AddComponent<prepare_data_for_my_pieces_menu>();
			prepare.completedPuzzle = puzzles_enum.puzzle_2;
			prepare.themeNumber = 6;
			prepare.soundName = "puzzle_2_done";
			prepare.enabled = false;
			var manager = scene.AddComponent<episodes_manager>();
			manager.episodes = new AbstractEpisode[] { prepare };
			manager.nextScene = scenes_enum.MenuMyPieces;
		});

		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "menu_my_pieces", 2));
		Host.RunSeconds(1);
		Assert.False(GameObject.Find("puzzle_1").GetComponent<menu_my_pieces_button>().lockComponent.activeSelf);
		// Puzzle 2's lock gets exactly one trigger, "unlock", while puzzle 1's lock is simply
		// switched off.
		Assert.Equal(new[] { "unlock" }, GameObject.Find("puzzle_2_lock").GetComponent<Animator>().triggers);
		Assert.Equal(new[] { "locked_unlocking" }, AudioSource.requests);

		Host.RunSeconds(1.5f);
		Assert.NotNull(GameObject.Find("puzzle_2_arrow"));
		// The completed puzzle's own sound, set on the episode, follows the unlocking sound.
		Assert.Equal(new[] { "locked_unlocking", "puzzle_2_done" }, AudioSource.requests);
		Host.Click(new Vector3(-2, 0, 0));
		Host.Frame();
		Assert.Equal("menu_my_pieces", Application.loadedLevelName);
		Host.Click(new Vector3(2, 0, 0));
		Host.Frame();
		Assert.Equal("map_part_one_scene", Application.loadedLevelName);
	}
}
