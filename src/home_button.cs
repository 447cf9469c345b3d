/*
 * Returns to the main menu when its button is pressed, and pins itself each frame to the top-left
 * corner of the main camera's view.
 */
using UnityEngine;

[RequireComponent(typeof(button))]
public class home_button : MonoBehaviour {
    void Start () {
        button btn = GetComponent<button>();
        btn.ButtonPressed += delegate(object sender, System.EventArgs e) {
            scene_event_dispatcher.SetupNextSceneLoad(scenes_enum.MainMenu, 0f, true);
            scene_event_dispatcher.RequestSceneChange();
        };
    }
    void Update () {
        // Each offset is half the sprite's bounds, so the sprite's edges, not its centre, meet the
        // left and top edges of the view.
        this.transform.position = new Vector3(
            Camera.main.transform.position.x - camera_utils.getCameraWidth() * 0.5f + this.renderer.bounds.size.x * 0.5f,
            Camera.main.transform.position.y + Camera.main.orthographicSize - this.renderer.bounds.size.y * 0.5f,
            this.transform.position.z
        );
    }
}
