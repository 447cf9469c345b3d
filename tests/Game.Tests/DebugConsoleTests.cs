/*
 * Checks the two debug consoles on top of the in-game menu scene from InGameMenuTests. The newer
 * console opens from a "console" button in the menu, and its "Complete all" button writes the
 * finished-game preferences. The older console toggles a full pause with a tap near the top of the
 * screen and resumes only the sounds it paused.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static InGameMenuTests;

public class DebugConsoleTests : SceneTest
{
	/// <summary>
	/// Returns the world position of the first TextMesh whose text matches. First throws if no such
	/// label exists, so a missing button fails the test here.
	/// </summary>
	static Vector3 Labelled(string text)
	{
		return Object.FindObjectsOfType<TextMesh>().First(t => t.text == text).transform.position;
	}

	[Fact]
	public void AConsoleButtonOpenedFromTheMenuMarksTheGameComplete()
	{
		GameObject panel = null;
		BuildScene(() =>
		{
			var prefab = new GameObject("debug_button");
			prefab.AddComponent<MeshRenderer>();
			prefab.AddComponent<TextMesh>();
			prefab.AddComponent<BoxCollider2D>();
			prefab.AddComponent<debug_button>();
			panel = new GameObject("debug_panel");
			panel.transform.position = new Vector3(-9, 4);
			var console = GameObject.Find("scene_flow").AddComponent<debug_console_handler_new>();
			console.With("debugPanel", panel);
			console.With("buttonPrefab", prefab);
			console.With("ingameMenuHandler", GameObject.Find("scene_flow").GetComponent<in_game_menu_handler>());
		});
		Host.ClickScreen(new Vector3(0.1f * Screen.width, 0.98f * Screen.height));    // the console button shows only with the menu open
		Assert.False(panel.activeSelf);

		Host.Click(MenuButtonAt);
		Host.Click(Labelled("console"));
		Assert.True(panel.activeSelf);
		Assert.True(GameService.IsGameFullPaused());
		Assert.True(Object.FindObjectOfType<debug_console_handler_new>().enabled);    // INotPausable

		Host.Click(Labelled("Complete all"));
		Assert.False(panel.activeSelf);
		Assert.False(GameService.IsGameFullPaused());
		Assert.Equal(2, GamePreferences.GetInt("GF_CURRENT_PART", 0));
		Assert.Equal(map_episode.themeScenes.Last(), GamePreferences.GetString("GF_CURRENT_THEME", ""));
		Assert.Equal(1, GamePreferences.GetInt(map_episode.GF_GAME_COMPLETED_SETTING, 0));
	}

	[Fact]
	public void TheOldConsoleResumesTheSoundsThatPlayedWhereTheyWereAndNoOthers()
	{
		AudioSource voice = null, silent = null;
		BuildScene(() =>
		{
			GameObject.Find("scene_flow").AddComponent<debug_console_handler>();
			voice = Sound("voice");
			silent = Sound("silent");
		});
		voice.Play();
		Host.RunSeconds(1);
		// The toggle point is the centre of the screen's top edge, 25 pixels down, and the same
		// tap both pauses and resumes.
		var toggle = new Vector3(Screen.width / 2, Screen.height - 25);

		Host.ClickScreen(toggle);
		float heard = voice.time;
		Assert.Equal(0, Time.timeScale);
		Assert.False(voice.isPlaying);

		Host.ClickScreen(toggle);
		Assert.Equal(1, Time.timeScale);
		Assert.True(voice.isPlaying);
		Assert.False(silent.isPlaying);
		// The voice resumes within 0.1 s of where it stopped, and the silent source, never played,
		// is not started.
		Assert.InRange(voice.time, heard, heard + 0.1f);
	}
}
