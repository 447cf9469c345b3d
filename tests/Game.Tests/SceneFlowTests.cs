using UnityEngine;
using Xunit;

public class SceneFlowTests : SceneTest
{
	// A scene of theme 1 whose next button leads to the start of theme 2.
	static void ThemeOneScene(bool async)
	{
		SceneFlowScene.Dispatcher(async, typeof(update_game_progress_handler), typeof(next_scene_load_animation_handler));
		new GameObject("progress").AddComponent<game_progress_info_updater>();
		SceneFlowScene.MainCamera();
		var go = new GameObject("scene");
		var next = go.AddSwitchedOff<button_pressed_episode>();
		next.targetButtonScript = SceneFlowScene.Button("next", new Vector3(3, -3, 0));
		var manager = go.AddComponent<episodes_manager>();
		manager.nextScene = scenes_enum.P1_2;
		manager.episodes = new AbstractEpisode[] { next };
	}

	[Fact]
	public void AThemesFirstSceneIsSentToItsMapAndTheProgressIsSaved()
	{
		Host.RegisterScene("gf_theme1", () => ThemeOneScene(false));
		Application.LoadLevel("gf_theme1");
		Host.RunFrames(2);

		Host.Click(new Vector3(0, 0, 0));
		Host.RunSeconds(1);
		Assert.Equal("gf_theme1", Application.loadedLevelName);
		Host.Click(new Vector3(3, -3, 0));

		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "map_part_one_scene", 5));
		Assert.Equal("gf_theme2", GamePreferences.GetString("GF_CURRENT_THEME", ""));
		Assert.Equal("gf_theme1", GamePreferences.GetString("GF_LAST_PLAYED_THEME", ""));
		Assert.Equal(1, GamePreferences.GetInt("GF_SHOW_PROGRESS_ANIMATION", 0));
		Assert.Equal(1, GamePreferences.GetInt("GF_CURRENT_PART", 0));
		Assert.Equal("gf_theme1", GamePreferences.GetString("GF_PLAYING_THEME_FIRST_SCENE", ""));
		Host.RunSeconds(1.5f);
		Assert.Null(GameObject.Find("loading_animation(Clone)"));
	}

	[Fact]
	public void TheAsyncLoaderPreloadsTheNextSceneAndSwitchesOnlyWhenAsked()
	{
		Host.RegisterScene("gf_theme1", () => ThemeOneScene(true));
		Application.LoadLevel("gf_theme1");
		Host.RunFrames(2);
		Assert.Equal(-1f, scene_event_dispatcher.GetAsyncLoadProgress());

		Host.RunSeconds(1.5f);
		Assert.Equal(0.9f, scene_event_dispatcher.GetAsyncLoadProgress(), 3);
		Assert.Equal("gf_theme1", Application.loadedLevelName);
		Host.Click(new Vector3(3, -3, 0));

		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "map_part_one_scene", 5));
	}

	[Fact]
	public void ProgressIsSavedOnceWhenAThemeSceneLoadsSoAJumpBackThereHolds()
	{
		Host.Build(() => new GameObject("progress").AddComponent<game_progress_info_updater>());
		Host.Frame();
		Application.LoadLevel("gf_theme2");
		Host.RunFrames(2);
		Assert.Equal("gf_theme2", GamePreferences.GetString(map_episode.THEME_SETTING_STRING, ""));

		// The developer console's jump back to theme 1, pressed in the theme 2 scene.
		GameService.ChangeProgress(1, "gf_theme1");
		Host.RunFrames(2);

		Assert.Equal("gf_theme1", GamePreferences.GetString(map_episode.THEME_SETTING_STRING, ""));
	}
}
