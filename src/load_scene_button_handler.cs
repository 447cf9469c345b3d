/*
 * On a button press, sets up the next load of the chosen scene first, then requests the scene
 * change.
 */
using UnityEngine;
using System;

public class load_scene_button_handler : AbstractButtonHandler {
	[SerializeField]
	private scenes_enum scene;

	protected override void HandleButtonPressed(object sender, EventArgs e){
		scene_event_dispatcher.SetupNextSceneLoad( scene, -1f, false );
		scene_event_dispatcher.RequestSceneChange();
	}
}
