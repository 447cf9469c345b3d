/*
 * Updates saved progress as scenes change. On a scene's first update, a theme start is remembered
 * as the theme being played. On leaving, it records the last played theme and advances the current
 * theme when moving forward.
 */
using UnityEngine;
using System.Linq;

public class update_game_progress_handler : scene_event_handler {
	
	/// <summary>
	/// Set on first update and cleared by the first readiness poll, so the leave logic runs once
	/// per scene although the dispatcher polls every frame.
	/// </summary>
	private static bool oneSceneCallFlag = false;

	//
	// SceneEventHandler
	//
	
	public override void OnSceneFirstUpdate()
    {
		if (map_episode.sceneIsThemeStart (Application.loadedLevelName)) {
			GamePreferences.SetString("GF_PLAYING_THEME_FIRST_SCENE", Application.loadedLevelName);
			GamePreferences.Save();
		}
		
		oneSceneCallFlag = true;
	}
	
	public override bool OnLeaveSceneIsReady (string nextSceneName)
    {
		if (! oneSceneCallFlag) {
			return true;
		}

		oneSceneCallFlag = false;

		if (map_episode.themeScenes.Any(name => name == Application.loadedLevelName)) {
			GamePreferences.SetString("GF_LAST_PLAYED_THEME", Application.loadedLevelName);
			GamePreferences.Save();
		}

		if (map_episode.sceneIsThemeStart (nextSceneName)) {
			int newSceneIdx = map_episode.themeScenes.ToList ().FindIndex (name => name == nextSceneName);
			string currentMapTheme = GamePreferences.GetString ("GF_CURRENT_THEME", string.Empty);
			int currentSceneIdx = map_episode.themeScenes.ToList ().FindIndex (name => name == currentMapTheme);
			// These are indexes in themeScenes: current 3 with next 4 advances progress, while
			// next 2 or 3 only turns the progress animation off. An unknown current theme gives
			// -1, so any listed next scene advances.
			if (currentSceneIdx >= newSceneIdx) {
                GamePreferences.SetInt("GF_SHOW_PROGRESS_ANIMATION", 0);
				GamePreferences.Save ();
				return true;
			}

			GamePreferences.SetString ("GF_CURRENT_THEME", nextSceneName);

			// Index 14 and beyond counts as part two.
			bool firstScenePartTwoMap = newSceneIdx >= 14;
			if (firstScenePartTwoMap) {
				GamePreferences.SetInt ("GF_CURRENT_PART", 2);
			}

			GamePreferences.SetInt ("GF_SHOW_PROGRESS_ANIMATION", 1);
			GamePreferences.Save ();
		}

		return true;
	}
}
