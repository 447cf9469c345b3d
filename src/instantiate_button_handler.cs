/*
 * On a button press, asks GameObjectService for an active clone of the assigned prefab.
 */
using UnityEngine;
using System;

public class instantiate_button_handler : AbstractButtonHandler {
	[SerializeField]
	private GameObject prefab;

	protected override void HandleButtonPressed(object sender, EventArgs e){
		GameObjectService.createActiveCloneOfObject( prefab );
	}
}
