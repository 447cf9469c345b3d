/*
 * On a button press, activates or deactivates target according to the active flag.
 */
using UnityEngine;
using System;

public class set_active_button_handler : AbstractButtonHandler {
	[SerializeField]
	private GameObject target;

	[SerializeField]
	private bool active;

	protected override void HandleButtonPressed(object sender, EventArgs e){
		target.SetActive( active );
	}
}
