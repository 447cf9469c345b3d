/*
 * Destroys the assigned target object when the sibling button is pressed.
 */
using UnityEngine;
using System;

public class destroy_button_handler : AbstractButtonHandler {
	[SerializeField]
	private GameObject target;
	
	protected override void HandleButtonPressed( object sender, EventArgs e ){
		Destroy( target );
	}
}
