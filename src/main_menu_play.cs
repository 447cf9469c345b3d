/*
 * Picks the first scene to load from the main menu. It loads the intro when no part is saved yet,
 * the part-two map when enabled and unlocked, and the part-one map otherwise.
 */
using UnityEngine;

public class main_menu_play : MonoBehaviour {

    [SerializeField]
    private bool openPartTwoIfAvailable;

    [SerializeField]
    private bool openIntroIfNoPartsOpen;

	void Awake() {
        // This runs in Awake, so user -1 is selected before Start reads the saved part.
        GamePreferences.SetUser(-1);
	}

	void Start() {
        if (openIntroIfNoPartsOpen && GamePreferences.GetInt(map_episode.PART_SETTING_STRING, 0) < 1) {
            scene_event_dispatcher.SetupNextSceneLoad("intro_scene", 0f, false);
            scene_event_dispatcher.RequestSceneChange();
            return;
        }
        if (openPartTwoIfAvailable && map_episode.checkPartTwoAvailable()) {
            scene_event_dispatcher.SetupNextSceneLoad("map_part_two_scene", 0f, false);
            scene_event_dispatcher.RequestSceneChange();
        } else {
            scene_event_dispatcher.SetupNextSceneLoad("map_part_one_scene", 0f, false);
            scene_event_dispatcher.RequestSceneChange();
        }
	}
}
