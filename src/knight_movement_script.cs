/*
 * Moves a game object along several points one after another, disabling drag and drop and
 * optionally setting the smallest Z for the trip, then restores both and raises the move-completed
 * event.
 */
using UnityEngine;
using System.Collections;
using CoroutinesExtension;

public class knight_movement_script : object_movement_script {
	
	private bool objectIsMoving;

	private float nativeZPosition;

	private bool objectCanBeMovedWithDragAndDrop;

	void Start () {

	}

	void Update () {

	}

	public void MoveToPositions(params Vector2[] positions) {
		if (objectIsMoving) {
			return;
		}

		objectIsMoving = true;
		drag_and_drop_script dragAndDropScript = GetComponent<drag_and_drop_script>();
		// Records whether drag and drop was on, so only a component this call switched off is
		// switched back on.
		objectCanBeMovedWithDragAndDrop = dragAndDropScript != null && dragAndDropScript.enabled;
		if (objectCanBeMovedWithDragAndDrop) {
			dragAndDropScript.enabled = false;
		}
		if (positionZShouldBeSmallestWhileGameObjectIsMoving) {
			nativeZPosition = transform.position.z;
			TransformService.SetMinZPositionForTransform(transform, Camera.allCameras);
		}

		StartCoroutine(Move(positions));
	}

	private IEnumerator Move(params Vector2[] positions) {
		// The total duration is split evenly: moveDuration 1 with four points gives 0.25 seconds
		// per leg. Each leg keeps the object's current Z, and with no points the loop is skipped
		// and the move completes at once.
		float onePositionDuration = moveDuration / positions.Length;
		foreach (Vector2 position in positions) {
			yield return this.Move(new Vector3(position.x, position.y, transform.position.z), onePositionDuration);
		}

		if (positionZShouldBeSmallestWhileGameObjectIsMoving) {
			transform.position = new Vector3(transform.position.x, transform.position.y, nativeZPosition);
		}
		objectIsMoving = false;
		drag_and_drop_script dragAndDropScript = GetComponent<drag_and_drop_script>();
		if (dragAndDropScript != null && objectCanBeMovedWithDragAndDrop) {
			dragAndDropScript.enabled = true;
		}
		
		DispatchMoveCompletedEvent();

		objectIsMoving = false;
	}
}
