/*
 * Saves the furthest theme reached so far whenever a new scene loads. The object survives scene
 * loads and compares the loaded level name each frame. When a theme scene at or past the saved one
 * is loaded, it writes that theme and its part through GamePreferences.
 */
using UnityEngine;
using System.Linq;

public class game_progress_info_updater : MonoBehaviour {

    private string currentLevelName;
    private string previousLevelName;

    void Start() {
        DontDestroyOnLoad(this);
        currentLevelName = Application.loadedLevelName;
    }

    /// <summary>
    /// Runs every frame but does work only once per scene change, as previousLevelName is set to
    /// the level now loaded.
    /// </summary>
    void Update() {
        if (Application.loadedLevelName == previousLevelName) {
            return;
        }

        previousLevelName = currentLevelName = Application.loadedLevelName;

        if (map_episode.themeScenes.Any(theme => theme == Application.loadedLevelName)) {
            int i = map_episode.themeScenes.ToList().FindIndex(theme => theme == Application.loadedLevelName);
            // Index 14 is the map_part_two_scene entry in themeScenes, so it never counts as a
            // theme.
            if (i < 0 || i == 14) {
                return; // this is map scene
            }
            // A saved theme missing from the list gives -1, so any loaded theme counts as
            // progress. An earlier theme leaves the saved progress unchanged.
            int currentThemeIndex = map_episode.themeScenes.ToList().FindIndex(x => x == GamePreferences.GetString(map_episode.THEME_SETTING_STRING, string.Empty));
            if (currentThemeIndex > i) {
                return;
            }
            string themeScene = Application.loadedLevelName;
            // For example, gf_p2_theme0 at index 15 saves part 2, and gf_theme14 at index 13 saves
            // part 1.
            int saveToPart = (i >= map_episode.secondPartScenesStartIndex) ? 2 : 1;
            GamePreferences.SetInt(map_episode.PART_SETTING_STRING, saveToPart);
            GamePreferences.SetString(map_episode.THEME_SETTING_STRING, themeScene);
            GamePreferences.Save();
        }
    }
}
