/*
 * Moves a game object off the scene through the shared shot movement at constant speed, with
 * parabolic acceleration off, and raises ObjectHasDisappeared when the move ends.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class disappearance_of_game_object_from_scene_by_shot : movement_of_game_object_by_shot, IDisappearanceOfGameObjectFromScene {
	public event EventHandler ObjectHasDisappeared = delegate {};

	public void Disappear() {
		Init();

		movementScript.parabolicAccelerationEnabled = false;
		movementScript.MoveToPosition(targetPosition);
		IsDisappearing = true;
	}

	protected override void DispatchEvent() {
		ObjectHasDisappeared(this, null);
		// The flag is cleared only after subscribers have run, so during the event they still see
		// it as true.
		IsDisappearing = false;
	}

	public bool IsDisappearing { get; private set; }

	Vector2 IDisappearanceOfGameObjectFromScene.targetPosition {
		get {
			return targetPosition;
		}
		set {
			targetPosition = value;
		}
	}

	Vector2 IDisappearanceOfGameObjectFromScene.targetScale {
		get {
			return targetScale;
		}
		set {
			targetScale = value;
		}
	}

}
