/*
 * Base for shot-style moves that drive an object_movement_script and scale the object in step with
 * it. Init refuses to start while the mover is busy, records the starting scale and subscribes to
 * the mover's events. Each position change lerps the scale toward targetScale, and move completion
 * unsubscribes and calls the subclass's DispatchEvent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public abstract class movement_of_game_object_by_shot : MonoBehaviour {
	public object_movement_script movementScript;

	public Vector2 targetPosition { get; set; }

	public Vector2 targetScale { get; set; }

	private Vector2 primaryScale;

	protected bool IsObjectMoving() {
		ValidateScriptSettings();

		return movementScript.IsObjectMoving();
	}

	protected void Init() {
		if (IsObjectMoving()) {
			throw new UnityException("Объект уже перемещается!");
		}

		primaryScale = transform.localScale;
		AddEventListeners();
	}

	protected abstract void DispatchEvent();

	private void OnObjectMoveCompleted(object obj, EventArgs e) {
		// Listeners are removed only when the sender is this component's own game object, as when
		// the movement script sits on the same object; DispatchEvent runs either way.
		if (obj == this.gameObject) {
			RemoveEventListeners();
		}

		DispatchEvent();
	}

	private void OnObjectPositionChanged(object obj, EventArgs e) {
		if (obj == this.gameObject) {
			transform.localScale = CalculateNewScale();
		}
	}

	private Vector3 CalculateNewScale() {
		ValidateScriptSettings();

		// Progress is elapsed time over moveDuration, clamped to 0..1 by Vector2.Lerp: from scale
		// (1,1) to (2,2) at half the duration gives (1.5,1.5).
		Vector2 newScale = Vector2.Lerp(primaryScale, targetScale, movementScript.GetElapsedTime() / movementScript.moveDuration);
		return new Vector3(newScale.x, newScale.y, transform.localScale.z);
	}

	private void AddEventListeners() {
		movementScript.ObjectPositionChanged += OnObjectPositionChanged;
		movementScript.MoveCompleted += OnObjectMoveCompleted;
	}

	private void RemoveEventListeners() {
		ValidateScriptSettings();

		movementScript.ObjectPositionChanged -= OnObjectPositionChanged;
		movementScript.MoveCompleted -= OnObjectMoveCompleted;
	}

	private void ValidateScriptSettings() {
		if (movementScript == null) {
			throw new UnityException("Отсутствует ссылка на скрипт, позволяющий объекту перемещаться по сцене!");
		}
	}
}
