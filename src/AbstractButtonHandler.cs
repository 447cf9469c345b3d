/*
 * Base for handlers of the button on the same object: it subscribes the abstract
 * HandleButtonPressed while enabled and unsubscribes it when disabled, so disabled handlers ignore
 * presses.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(button))]
public abstract class AbstractButtonHandler : MonoBehaviour {
	protected abstract void HandleButtonPressed( object sender, EventArgs e );

	protected void OnEnable(){
		GetComponent< button >().ButtonPressed += HandleButtonPressed;
	}

	protected void OnDisable(){
		GetComponent< button >().ButtonPressed -= HandleButtonPressed;
	}
}
