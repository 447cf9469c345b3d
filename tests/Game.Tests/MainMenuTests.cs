/*
 * Checks the main menu's buttons and services against saved preferences, building scenes with the
 * helpers MainMenu, Sprite, Child and Camera. Each test sets progress or preferences first, builds
 * a small scene in the host, then clicks or drags and reads back the preferences, the loaded level
 * name or object state. Reset and volume are judged only by what was saved. The tutorial test
 * registers its builder, so loading main_menu_scene again rebuilds the same menu.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static MenuScene;

public class MainMenuTests : SceneTest
{
	/// <summary>
	/// GameObject.Find returns null for a missing or inactive object, so At throws instead of
	/// returning a position.
	/// </summary>
	static Vector3 At(string name) { return GameObject.Find(name).transform.position; }

	// The main menu's narrator, for the tutorial's words; it also sets the volume it keeps.
	static visual_manager Narrator()
	{
		// themeNumber "menu" selects the menu's clips for the tutorial's words.
		var narrator = new GameObject("scene_processor").AddComponent<visual_manager>();
		narrator.themeNumber = "menu";
		return narrator;
	}

	[Fact]
	public void ResetClearsProgressTutorialsAndTheCastleSoPlayOpensTheIntroAgain()
	{
		// Progress, a completed tutorial and both castle keys are all saved, so the reset has
		// something to clear in each place.
		GameService.ChangeProgress(2, "gf_theme2");
		TutorialService.SetCompletedIn(scenes_enum.P1_1_angles);
		GamePreferences.SetInt("castle_part_21_v", 3);
		GamePreferences.SetInt("style_of_castle_part_21", 1);
		GamePreferences.Save();
		var menu = MainMenu();
		Host.Build(() => Sprite("reset", 4, -3, menu).AddComponent<reset_game_button_handler>());

		// A click above the reset button, which stands at (4, -3), must leave the progress at part
		// 2.
		Host.Click(new Vector3(4, -1.5f));
		Assert.Equal(2, GamePreferences.GetInt("GF_CURRENT_PART", 0));
		Host.Click(At("reset"));

		// A new start reads what was saved.
		Host.PrefsPath = Host.PrefsPath;
		Assert.Equal(0, GamePreferences.GetInt("GF_CURRENT_PART", 0));
		Assert.False(TutorialService.IsCompletedIn(scenes_enum.P1_1_angles));
		// Neither castle key may remain after the reset.
		Assert.False(GamePreferences.HasKey("castle_part_21_v") || GamePreferences.HasKey("style_of_castle_part_21"));
		Host.Click(At("play_button"));
		Host.Frame();
		Assert.Equal("intro_scene", Application.loadedLevelName);
	}

	// The main menu with the castle button and the tutorial's two arrows.
	static void MenuWithTutorial()
	{
		var menu = MainMenu();
		Host.Build(() =>
		{
			var castle = Sprite("castle_button", -4, -3, menu);
			castle.AddComponent<load_scene_button_handler>().With("scene", scenes_enum.Castle);
			// Both arrows start hidden; the tutorial decides which one shows.
			var arrows = new[] { Child("castle_arrow", menu), Child("play_arrow", menu) };
			foreach (var arrow in arrows) arrow.SetActive(false);
			menu.AddComponent<main_menu_tutorial>().With("visualManager", Narrator()).With("playButton", GameObject.Find("play_button"))
				.With("castleButton", castle).With("castleTutorialArrow", arrows[0]).With("playTutorialArrow", arrows[1]);
		});
	}

	[Fact]
	public void AfterTheFirstThemeTheMenuPointsAtTheCastleThenAfterTheCastleAtPlay()
	{
		// The player has finished theme 1 and the angles tutorial but not the castle one.
		GameService.EnableColliders();
		GameService.ChangeProgress(1, "gf_theme1");
		TutorialService.SetCompletedIn(scenes_enum.P1_1_angles);
		// Registered for the reload later in the test, and also built now for the first visit.
		Host.RegisterScene("main_menu_scene", MenuWithTutorial);
		MenuWithTutorial();
		Host.Frame();
		Assert.True(GameObject.Find("castle_arrow").activeSelf);
		Host.RunSeconds(2);
		Host.Click(At("play_button"));
		// While the castle arrow is shown, Play loads nothing.
		Assert.Equal("", Application.loadedLevelName);
		Host.Click(At("castle_button"));
		Host.Frame();
		Assert.Equal("castle_build", Application.loadedLevelName);
		Assert.Contains("extra_first_build_castle3", AudioSource.requests);

		// The castle tutorial is now done, and the menu is reloaded through the registered
		// builder.
		TutorialService.SetCompletedIn(scenes_enum.Castle);
		Application.LoadLevel("main_menu_scene");
		Host.RunSeconds(2);
		Assert.True(GameObject.Find("play_arrow").activeSelf);
		// After the castle, its button's collider is off, leaving Play as the only way on.
		Assert.False(GameObject.Find("castle_button").collider2D.enabled);
		Assert.True(TutorialService.IsCompletedIn(scenes_enum.MainMenu));
		Host.Click(At("play_button"));
		Host.Frame();
		Assert.Equal("map_part_one_scene", Application.loadedLevelName);
	}

	[Fact]
	public void DraggingTheVolumeSliderSavesTheVolumeAndLightsTheMarksBelowIt()
	{
		// Volume 0.5 is saved before the build, so the slider starts from it.
		PlayerPrefs.SetFloat("sound", 0.5f);
		Host.Build(() =>
		{
			Camera();
			var bar = new GameObject("volume");
			bar.transform.position = new Vector3(0, -3, 0);
			var mark = new GameObject("mark");
			mark.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("sprites/mark");
			mark.AddComponent<highlight_object_via_sprite>().With("sprite", Resources.Load<Sprite>("sprites/mark_lit"));
			// Width 4 around the bar at x = 0: the asserts fit a span of -2 to 2, so volume 0.5
			// puts the regulator at x 0 and x -1 gives (-1 + 2) / 4 = 0.25.
			bar.AddComponent<slider>().With("binder", Narrator().gameObject.AddComponent<sound_volume_binder>()).With("width", 4f)
				.With("regulator", Sprite("regulator", 3, -3, bar).GetComponent<Collider2D>());
			bar.AddComponent<slider_discrete_view>().With("markPrefab", mark);
		});
		Host.Frame();
		// The regulator is built at x = 3, but one frame moves it to the position of the saved
		// volume.
		Assert.Equal(0f, At("regulator").x);

		// This press at x 1.5 is off the regulator, now at 0, so the drag that follows must leave
		// the volume at 0.5.
		Host.Press(new Vector3(1.5f, -3));
		Host.Frame();
		Host.MoveMouse(new Vector3(-1, -3));
		Host.Frame();
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("sound"));
		Host.Release();
		Host.Frame();

		Host.Press(At("regulator"));
		Host.Frame();
		Host.MoveMouse(new Vector3(-1, -3));
		Host.Frame();
		Host.Release();
		Host.Frame();
		// Compared to three decimal places, since the value comes from a float position.
		Assert.Equal(0.25f, PlayerPrefs.GetFloat("sound"), 3);
		Assert.Equal(0.25f, visual_manager.GetCurrentVolume(), 3);
		var lit = Object.FindObjectsOfType<highlight_object_via_sprite>().Where(h => h.name == "mark(Clone)").Select(h => h.IsGameObjectHighlighted());
		// At volume 0.25 only the first of the four marks is lit.
		Assert.Equal(new[] { true, false, false, false }, lit);
	}

	[Fact]
	public void ButtonsCloseAWindowGoHomeAndTheMenusExitQuits()
	{
		Host.RegisterScene("main_menu_scene", () =>
		{
			var quit = new GameObject("quit");
			quit.AddComponent<application_quit>();
			quit.SetActive(false);
			// The quit object is built inactive and given to the exit button as its prefab.
			Sprite("exit", 4, -3, MainMenu()).AddComponent<instantiate_button_handler>().With("prefab", quit);
		});
		Host.Build(() =>
		{
			Camera();
			Sprite("home", 0, 0).AddComponent<home_button>();
			var window = Sprite("window", 0, -2);
			Sprite("close", 2, -2, window).AddComponent<destroy_button_handler>().With("target", window);
		});
		Host.Frame();
		// A click at (0, -3.5), below the window at (0, -2), must not close it.
		Host.Click(new Vector3(0, -3.5f));
		Assert.NotNull(GameObject.Find("window"));
		Host.Click(At("close"));
		Assert.Null(GameObject.Find("window"));
		Host.Click(At("home"));
		Host.Frame();
		Assert.Equal("main_menu_scene", Application.loadedLevelName);

		Host.Click(At("exit"));
		// The host records the quit request rather than ending the test run.
		Assert.True(Host.HasQuit);
	}

	[Fact]
	public void TheCreditsGoOnToTheNextSceneOnceTheirTextHasScrolledAway()
	{
		Host.Build(() =>
		{
			Camera();
			// The text stands inside the depth the view box covers (z 0.15 to 1000 here).
			var text = Sprite("credits_text", 0, 0);
			// A z of 1 lies inside that range.
			text.transform.position = new Vector3(0, 0, 1);
			text.AddComponent<Rigidbody2D>();
			// The credits component gets a force of 50 and a Rigidbody2D to move the text.
			text.AddComponent<credits>().With("force", 50f);
			new GameObject("credits").AddComponent<credits_scene>().With("creditsTextGameObject", text).With("nextScene", scenes_enum.MainMenu);
		});
		Host.RunSeconds(1);
		Assert.Equal("", Application.loadedLevelName);
		// The physics engine carries the text up out of the view.
		GameObject.Find("credits_text").transform.position = new Vector3(0, 20, 1);
		// Three frames give credits_scene time to see the text out of view and load the next
		// scene.
		Host.RunFrames(3);
		Assert.Equal("main_menu_scene", Application.loadedLevelName);
	}
}
