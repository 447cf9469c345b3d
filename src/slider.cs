/*
 * Horizontal slider: dragging the regulator collider moves it within width, centered on this
 * object, and writes the 0..1 position to binder.
 */
using UnityEngine;

public class slider : MonoBehaviour {

	[SerializeField] private AbstractFloatValueBinder binder;
	[SerializeField] float width;
	[SerializeField] Collider2D regulator;
	
	bool drag = false;

	public float Width { get { return width; } }

	public float CurrentValue { get { return binder.Value; } }

	void Start () {
		// Places the regulator from the bound value: 0 at the left end and 1 at the right end.
		regulator.transform.SetX ( transform.position.x - width / 2 + binder.Value * width );
	}
	
	void Update () {
		if ( InputUtils.isMouseDownOn (regulator) ) {
			drag = true;
		}
		if (Input.GetMouseButtonUp(0)) {
			drag = false;
		}


		if ( drag ) {
			Vector2 mousePosWorld = ( Vector2 )Camera.main.ScreenToWorldPoint ( Input.mousePosition );
			
			float x;
			if ( mousePosWorld.x > transform.position.x + width / 2 ) {
				x = transform.position.x + width / 2;
			} else if ( mousePosWorld.x < transform.position.x - width / 2 ) {
				x = transform.position.x - width / 2;
			} else {
				x = mousePosWorld.x;
			}

			// Maps the clamped x linearly: with width 4 centered at 0, x = 1 gives (1 + 2) / 4 =
			// 0.75.
			float value = ( x - ( transform.position.x - width / 2 ) ) / width;	

			if ( value != binder.Value ) {
				regulator.transform.SetX ( x );

				binder.Value = value;
			}
		}
	}
}
