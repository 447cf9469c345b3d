using System.Linq;
using UnityEngine;
using Xunit;
using static MenuScene;

public class MainMenuTests : SceneTest
{
	static Vector3 At(string name) { return GameObject.Find(name).transform.position; }

	// The main menu's narrator, for the tutorial's words; it also sets the volume it keeps.
	static visual_manager Narrator()
	{
		var narrator = new GameObject("scene_processor").AddComponent<visual_manager>();
		narrator.themeNumber = "menu";
		return narrator;
	}

	[Fact]
	public void ResetClearsProgressTutorialsAndTheCastleSoPlayOpensTheIntroAgain()
	{
		GameService.ChangeProgress(2, "gf_theme2");
		TutorialService.SetCompletedIn(scenes_enum.P1_1_angles);
		GamePreferences.SetInt("castle_part_21_v", 3);
		GamePreferences.SetInt("style_of_castle_part_21", 1);
		GamePreferences.Save();
		var menu = MainMenu();
		Host.Build(() => Sprite("reset", 4, -3, menu).AddComponent<reset_game_button_handler>());

		Host.Click(new Vector3(4, -1.5f));
		Assert.Equal(2, GamePreferences.GetInt("GF_CURRENT_PART", 0));
		Host.Click(At("reset"));

		// A new start reads what was saved.
		Host.PrefsPath = Host.PrefsPath;
		Assert.Equal(0, GamePreferences.GetInt("GF_CURRENT_PART", 0));
		Assert.False(TutorialService.IsCompletedIn(scenes_enum.P1_1_angles));
		Assert.False(GamePreferences.HasKey("castle_part_21_v") || GamePreferences.HasKey("style_of_castle_part_21"));
		Host.Click(At("play_button"));
		Host.Frame();
		Assert.Equal("intro_scene", Application.loadedLevelName);
	}
}
