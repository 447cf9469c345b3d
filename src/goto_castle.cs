/*
 * Requests a switch to the castle_build scene as soon as it starts.
 */
using UnityEngine;

public class goto_castle : MonoBehaviour {
    void Start() {
        scene_event_dispatcher.SetupNextSceneLoad("castle_build", 0f, true);
        scene_event_dispatcher.RequestSceneChange();
    }
}
