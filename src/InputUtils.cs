/*
 * Answers left-mouse-button queries against 2D colliders. Each lookup turns the screen mouse
 * position into a world point through the main camera and asks Physics2D which colliders cover it.
 * The single-collider helpers use one collider from that point, while button detection checks all
 * of them.
 */
using UnityEngine;

public static class InputUtils{
	public static bool isMouseDownOn(Collider2D collider){
		// This is true only on the frame the button goes down, and only if this collider is the
		// one the overlap returns.
		return Input.GetMouseButtonDown(0) && collider == OverlapMousePosition();
	}

	public static Collider2D GetPressedCollider(){
		if(Input.GetMouseButton(0)){
			return OverlapMousePosition();
		}
		return null;
	}

	public static T GetPressedComponent<T>() where T : Component{
		var collider = GetPressedCollider();
		if(collider != null){
			var component = collider.GetComponent<T>();
			return component;
		}
		return null;
	}

	public static Collider2D[] getAllCollidersAtMousePosition(){
		Vector2 worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		Collider2D[] result = Physics2D.OverlapPointAll(worldPos);
		return result;
	}

	public static Collider2D OverlapMousePosition(){
		Vector2 worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		return Physics2D.OverlapPoint(worldPos);
	}

	public static bool HasButtonBeenPressed(button buttonScript){
		if(Input.GetMouseButtonDown(0)){
			// Because it uses every overlapping collider, a button counts as pressed even when
			// another collider covers the same point.
			var pressedGameObjects = GameObjectService.GetGameObjectsByTheirComponents(getAllCollidersAtMousePosition());
			var buttonPressed = GameObjectsFilters.ExtractButtons(pressedGameObjects);
		    foreach (var gameObject in buttonPressed) {
				if(gameObject == buttonScript.gameObject){
					return true;
				}
		    }
		}
		return false;
	}
}
