/*
 * Brings a game object onto the scene through the shared shot movement, with parabolic
 * acceleration so it starts slowly and speeds up, and raises ObjectHasAppeared when the move ends.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class appearance_of_game_object_on_scene_by_shot : movement_of_game_object_by_shot, IAppearanceOfGameObjectOnScene {
	public event EventHandler ObjectHasAppeared = delegate {};

	public void Appear() {
		Init();

		movementScript.parabolicAccelerationEnabled = true;
		movementScript.MoveToPosition(targetPosition);
		IsAppearing = true;
	}

	protected override void DispatchEvent() {
		ObjectHasAppeared(this, null);
		IsAppearing = false;
	}

	public bool IsAppearing { get; private set; }

	/// <summary>
	/// Explicit interface members forward to the base class properties, so both views share one
	/// value.
	/// </summary>
	Vector2 IAppearanceOfGameObjectOnScene.targetPosition {
		get {
			return targetPosition;
		}
		set {
			targetPosition = value;
		}
	}

	Vector2 IAppearanceOfGameObjectOnScene.targetScale {
		get {
			return targetScale;
		}
		set {
			targetScale = value;
		}
	}

}
