/*
 * On start, switches between the two map scenes. The part-one map leads to the part-two map, and
 * any other scene leads to the part-one map.
 */
using UnityEngine;

public class goto_other_map : MonoBehaviour {
	void Start() {
        if (Application.loadedLevelName == "map_part_one_scene") {
            scene_event_dispatcher.SetupNextSceneLoad("map_part_two_scene", 0f, true);
        } else {
            scene_event_dispatcher.SetupNextSceneLoad("map_part_one_scene", 0f, true);
        }
        scene_event_dispatcher.RequestSceneChange();
    }
}
