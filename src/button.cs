/*
 * Detects presses on this object's Collider2D, raises ButtonPressed with the object as sender,
 * then enables onReleasedScript if one is set. handleOnlyReleaseOfButton chooses between checking
 * a left mouse release and calling InputUtils.HasButtonBeenPressed.
 */
using UnityEngine;
using System;

public class button : MonoBehaviour {

	//код, запускаемый при нажатии кнопки
	public event EventHandler ButtonPressed = delegate {};

	public MonoBehaviour onReleasedScript;
	public bool handleOnlyReleaseOfButton;

	// Update is called once per frame
	void Update () {
		ValidateButtonSettings();

		if( handleOnlyReleaseOfButton ){
			if( Input.GetMouseButtonUp( 0 ) ){
				Collider2D collider2D = InputUtils.OverlapMousePosition();

				// The collider found at the mouse must belong to this very object, or the release
				// is ignored.
				if ( collider2D != null && collider2D.gameObject == gameObject ) {
					ButtonPressed(gameObject, null);

					if( onReleasedScript != null ){
						onReleasedScript.enabled = true;
					}
				}
			}
		}else{
			if( InputUtils.HasButtonBeenPressed( this ) ){
				ButtonPressed( gameObject, null );

				if( onReleasedScript != null ){
					onReleasedScript.enabled = true;
				}
			}
		}
	}

	void ValidateButtonSettings(){
		if( GetComponent< Collider2D >() == null ){
			throw new Exception("У игрового объекта кнопки отсутствует компонент Collider2D!");
		}
	}
}
