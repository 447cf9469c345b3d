/*
 * Moves a game object in 2D from its position to a target over moveDuration seconds, a step per
 * frame in Update. MoveToPosition records the start, turns off an enabled drag_and_drop_script,
 * optionally sets the smallest Z and raises the moving flag. Update lerps toward the target and
 * raises ObjectPositionChanged after each step. FinishMovement restores Z and drag and drop, then
 * raises MoveCompleted. Calls made while a move runs are ignored.
 */
using UnityEngine;
using CoroutinesExtension;
using System;

public class object_movement_script : MonoBehaviour {
	public event EventHandler ObjectPositionChanged = delegate {};

	/// <summary>
	/// Unlike ObjectPositionChanged it has no default handler, so it is checked for null before
	/// being raised.
	/// </summary>
	public event EventHandler MoveCompleted;

	public float moveDuration = 1f;

	public bool parabolicAccelerationEnabled;

	public bool positionZShouldBeSmallestWhileGameObjectIsMoving = true;

	private float nativeZPosition;

	private Vector2 startPosition;
	private Vector2 currentPosition;

	private Vector2 targetPosition;

	private float elapsedTime;

	private bool objectIsMoving;

	private bool objectCanBeMovedWithDragAndDrop;

	public bool IsObjectMoving() {
		return objectIsMoving;
	}

	public void MoveToPosition(Vector2 position) {
		if (objectIsMoving) {
			return;
		}

		startPosition = transform.position;
		drag_and_drop_script dragAndDropScript = GetComponent<drag_and_drop_script>();
		objectCanBeMovedWithDragAndDrop = dragAndDropScript != null && dragAndDropScript.enabled;
		if (objectCanBeMovedWithDragAndDrop) {
			dragAndDropScript.enabled = false;
		}
		if (positionZShouldBeSmallestWhileGameObjectIsMoving) {
			nativeZPosition = transform.position.z;
			TransformService.SetMinZPositionForTransform(transform, Camera.allCameras);
		}

		targetPosition = position;
		objectIsMoving = true;
	}

	public void MoveThroughPositions(params Vector2[] positions) {
		if (objectIsMoving) {
			return;
		}

		startPosition = transform.position;
	}

	public float GetElapsedTime() {
		return elapsedTime;
	}

	private void Awake() {
		ValidateInputParametersToThisScript();

		// Starting with the target at the current position keeps Update idle until a move is
		// requested.
		targetPosition = transform.position;
	}
	
	private void Update() {
		currentPosition = transform.position;

		if (objectIsMoving) {
			// Reaching the target exactly ends the move early; once the duration has passed, the
			// object snaps to the target so the end point is exact.
			if (currentPosition == targetPosition) {
				FinishMovement();
			} else if (elapsedTime >= moveDuration) {
				MoveObject(targetPosition);
				FinishMovement();
			} else {
				elapsedTime += Time.deltaTime;
				// With moveDuration 1 and 0.5 s elapsed, f is 0.5 linearly or 0.25 parabolically,
				// so the parabolic move starts slow and finishes fast.
				float f = parabolicAccelerationEnabled ? (float) Math.Pow(elapsedTime / moveDuration, 2) : elapsedTime / moveDuration;
				MoveObject(Vector2.Lerp(startPosition, targetPosition, f));
			}
		}
	}

	private void FinishMovement() {
		if (positionZShouldBeSmallestWhileGameObjectIsMoving) {
			transform.position = new Vector3(transform.position.x, transform.position.y, nativeZPosition);
		}
		// Reset before MoveCompleted fires, so listeners calling GetElapsedTime see zero.
		elapsedTime = 0;
		objectIsMoving = false;
		drag_and_drop_script dragAndDropScript = GetComponent<drag_and_drop_script>();
		if (dragAndDropScript != null && objectCanBeMovedWithDragAndDrop) {
			dragAndDropScript.enabled = true;
		}

		DispatchMoveCompletedEvent();
	}

	protected void DispatchMoveCompletedEvent() {
		if (MoveCompleted != null) {
			MoveCompleted(gameObject, null);
		}
	}

	private void MoveObject(Vector2 newPosition) {
		transform.position = new Vector3(newPosition.x, newPosition.y, transform.position.z);

		ObjectPositionChanged(gameObject, null);
	}

	private void ValidateInputParametersToThisScript() {
		if (moveDuration <= 0) {
			throw new System.Exception("Значение moveDuration должно быть > 0");
		}
	}
}
