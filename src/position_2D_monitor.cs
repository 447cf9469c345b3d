using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class enables to return GameObject to a previous positions. Positions tracker can be
/// stopped and started with using scripts methods. To automatically track positions, method Update()
/// should be called every time a particular frame is drawn especially. 
/// 
/// Note, that while position tracker object is returning to previous positions, its enabled
/// drag and drop script is disabled and enabled back again when the movement is finished.
/// </summary>
public class position_2D_monitor : MonoBehaviour
{
	/// <summary>
	/// If this flag is true, then during movement (only during movement) z position of GameObject
	/// is set to minimum that is required for the object to being seen by any camera in a scene.
	/// </summary>
	public bool positionZShouldBeSmallestWhileGameObjectIsMoving = true;

	/// <summary>
	/// Native position of GameObject by z axis. It is required to save if z position should be
	/// replaced during movement (see positionZShouldBeSmallestWhileGameObjectIsMoving). 
	/// </summary>
	private float nativeZPosition;

	/// <summary>
	/// Current GameObject position by XY plane. 
	/// </summary>
	private Vector2 currentPosition;

	/// <summary>
	/// Target position for GameObject, when movement should be applied.
	/// </summary>
	private Vector2 targetPosition;

	/// <summary>
	/// When GameObject moves back to a previous position, then it moves uniformly in this case.
	/// This variable is required to track amount of elapsed periods for GameObject movement 
	/// in such situation. When movement is started, then this variable should equals ZERO.
	/// </summary>
	private UInt32 elapsedUpdatesAfterMovementHasBeenStarted;

	/// <summary>
	/// This flag is true, when GameObject is moving to a previous position.
	/// </summary>
	private Boolean objectIsMoving;

	/// <summary>
	/// This flag is true, if GameObject has a drag and drop script and it is currently enabled.
	/// It is false, if GameObject does not have drag and drop mechanic or it is disabled.
	/// </summary>
	private Boolean objectCanBeMovedWithDragAndDrop;

	/// <summary>
	/// This flag defines should be track positions enabled or not. When movement is applied this flag is
	/// turned off. When movement is finished - the flag become turned back on.
	/// </summary>
	private bool positionsCanBeUpdated = true;

	/// <summary>
	/// All of the positions that had been reached are stored in this list. Note, when positions are returned
	/// into a previous position (by InstantlyReturnToFirstPosition() or alike method) then positions are removed
	/// that was after that position (for example, if position was changed x5 and finally position returned to
	/// position N2, then position N3, N4, N5 are removed).
	/// </summary>
	private List<Vector2> positions;

	/// <summary>
	/// Maximum size of the positions list. When the list has reached this size,
	/// new positions are no longer added to it.
	/// </summary>
	public int maxPositionsAmount = 100000;

	/// <summary>
	/// If GameObject is returning to a specific position, then it gradually moves to a target. Number of steps of
	/// such a movement are defined by this variable.
	/// </summary>
	public int amountOfUpdatesForMovement = 50;

	/// <summary>
	/// Gets flag that says is GameObject is currently returning to a previous position.
	/// </summary>
	/// <returns><c>true</c> if object is coming back; otherwise, <c>false</c>.</returns>
	public bool IsObjectComingBack()
	{
		// Only the gradual return sets this; instant returns finish within one call.
		return objectIsMoving;
	}

	/// <summary>
	/// Gets all GameObject positions.
	/// </summary>
	/// <returns>The all positions.</returns>
	public List<Vector2> GetAllPositions()
	{
		// The live list is returned; changes by the caller affect the history.
		return positions;
	}

	/// <summary>
	/// Gets length of site of position list.
	/// </summary>
	/// <returns>The amount of positions in memory.</returns>
	public int GetAmountOfPositionsInMemory()
	{
		return positions.Count;
	}

	/// <summary>
	/// Moves GameObject to a specific position. All positions between starting and final positions are deleted.
	/// For example, there was reached positions N1, N2 and N3 and then now we want to return to N1, then
	/// positions N2 and N3 are deleted from memory. In the previous example, the index N1 must equal ZERO.
	/// </summary>
	/// <param name="positionIndex">Position index (it can't be greater than positions list).</param>
	public void InstantlyReturnToPosition(int positionIndex)
	{
		if (objectIsMoving)
			return;

		// Negative indexes are not caught here and fail inside the list access.
		if (positionIndex >= positions.Count)
			throw new Exception("Номер позиции для перемещения (positionIndex) указан неверно!");

		// Already at that position, so nothing is moved or removed.
		if (positionIndex == positions.Count - 1)
			return;

		// Stops Update from recording the intermediate positions as new history.
		positionsCanBeUpdated = false;

		drag_and_drop_script dragAndDrop = GetComponent<drag_and_drop_script>();
		objectCanBeMovedWithDragAndDrop = dragAndDrop != null && dragAndDrop.enabled;
		if (objectCanBeMovedWithDragAndDrop)
			dragAndDrop.enabled = false;

		if (positionZShouldBeSmallestWhileGameObjectIsMoving)
		{
			nativeZPosition = transform.position.z;
			TransformService.SetMinZPositionForTransform(transform, Camera.allCameras);
		}

		MoveObject(positions[positionIndex]);
		// Keeps entries 0..positionIndex, e.g. with 5 entries and index 1, entries 2 to 4 are
		// removed.
		positions.RemoveRange(positionIndex + 1, positions.Count - 1 - positionIndex);

		FinishMovement();
	}

	/// <summary>
	/// Moves GameObject to the first position that it has been reached. All other positions are deleted.
	/// It is just a shortcut for InstantlyReturnToPosition(0);
	/// </summary>
	public void InstantlyReturnToFirstPosition()
	{
		InstantlyReturnToPosition(0);
	}

	/// <summary>
	/// Moves GameObject to a previous position. All positions are deleted that are after a previous position.
	/// If there was only one positions, then nothing had been changed.
	/// </summary>
	public void InstantlyReturnToPreviousPosition()
	{
		if (positions.Count > 1)
		{
			InstantlyReturnToPosition(positions.Count - 2);
		}
	}

	/// <summary>
	/// Moves GameObject to a specific position. All positions between starting and final positions are deleted.
	/// For example, there was reached positions N1, N2 and N3 and then now we want to return to N1, then
	/// positions N2 and N3 are deleted from memory. In the previous example, the index N1 must equal ZERO.
	/// In this method, an object is slowly moving to a target position. Number of steps is defined in amountOfUpdatesForMovement.
	/// Distance between steps is calculated based on distance and number of steps. 
	/// </summary>
	/// <param name="positionIndex">Position index (it can't be greater than positions list).</param>
	public void ReturnToPosition(int positionIndex)
	{
		if (objectIsMoving)
			return;

		if (positionIndex >= positions.Count)
			throw new Exception("Номер позиции для перемещения (positionIndex) указан неверно!");

		if (positionIndex == positions.Count - 1)
			return;

		// Recording stays off until FinishMovement, so the glide path is not stored.
		positionsCanBeUpdated = false;

		drag_and_drop_script dragAndDrop = GetComponent<drag_and_drop_script>();
		objectCanBeMovedWithDragAndDrop = dragAndDrop != null && dragAndDrop.enabled;
		if (objectCanBeMovedWithDragAndDrop)
			dragAndDrop.enabled = false;

		if (positionZShouldBeSmallestWhileGameObjectIsMoving)
		{
			nativeZPosition = transform.position.z;
			TransformService.SetMinZPositionForTransform(transform, Camera.allCameras);
		}

		// History is cut before moving, so the target is already the last entry when the move
		// ends.
		positions.RemoveRange(positionIndex + 1, positions.Count - 1 - positionIndex);
		targetPosition = positions[positionIndex];
		objectIsMoving = true;
	}

	/// <summary>
	/// Moves GameObject to the first position that it has been reached. All other positions are deleted.
	/// Amount of movements is defined by amountOfUpdatesForMovement variable. 
	/// In this method, an object is slowly moving to a target position.
	/// It is just a shortcut for ReturnToPosition(0);
	/// </summary>
	public void ReturnToFirstPosition()
	{
		ReturnToPosition(0);
	}

	/// <summary>
	/// Moves GameObject to a previous position. All positions are deleted that are after a previous position.
	/// If there was only one positions, then nothing had been changed.
	/// Amount of movements is defined by amountOfUpdatesForMovement variable. 
	/// In this method, an object is slowly moving to a target position.
	/// </summary>
	public void ReturnToPreviousPosition()
	{
		if (positions.Count > 1)
		{
			ReturnToPosition(positions.Count - 2);
		}
	}


	/// <summary>
	/// Called before first frame when GameObject is active (at least once) begins.
	/// First position is set to the positions list.
	/// </summary>
	void Awake()
	{
		ValidateInputParametersToThisScript();
		positions = new List<Vector2>();
		// The history always starts with the position at Awake, so it is never empty.
		positions.Add((Vector2)transform.position);
		targetPosition = (Vector2)transform.position;
	}

	/// <summary>
	/// Is called every time that frame has been updated.
	/// </summary>
	void Update()
	{
		currentPosition = (Vector2)transform.position;

		if (positionsCanBeUpdated)
		{
			// Only a changed position is stored, and nothing after maxPositionsAmount entries.
			if (positions.Count < maxPositionsAmount && currentPosition != positions[positions.Count - 1])
				positions.Add(currentPosition);
		}
		else if (objectIsMoving)
		{
			// An exact match ends early; otherwise the step count guarantees arrival.
			if (currentPosition == targetPosition)
			{
				FinishMovement();
			}
			else if (elapsedUpdatesAfterMovementHasBeenStarted >= amountOfUpdatesForMovement)
			{
				MoveObject(targetPosition);
				FinishMovement();
			}
			else
			{
				Vector2 distance = targetPosition - currentPosition;
				// Divides what is left by the steps left, so the final step lands on the target,
				// e.g. 10 units over 50 steps moves 0.2 each.
				Vector2 step = distance / (amountOfUpdatesForMovement - elapsedUpdatesAfterMovementHasBeenStarted);
				MoveObject(currentPosition + step);
				elapsedUpdatesAfterMovementHasBeenStarted += 1;
			}
		}
	}

	private void FinishMovement()
	{
		if (positionZShouldBeSmallestWhileGameObjectIsMoving)
			transform.position = new Vector3(transform.position.x, transform.position.y, nativeZPosition);

		// Reset here so the next return starts its step count from zero.
		elapsedUpdatesAfterMovementHasBeenStarted = 0;
		objectIsMoving = false;
		positionsCanBeUpdated = true;

		drag_and_drop_script dragAndDrop = GetComponent<drag_and_drop_script>();
		// Drag and drop is re-enabled only if it was enabled when the move began.
		if (dragAndDrop != null && objectCanBeMovedWithDragAndDrop)
			dragAndDrop.enabled = true;
	}

	private void MoveObject(Vector2 newPosition)
	{
		transform.position = new Vector3(newPosition.x, newPosition.y, transform.position.z);
	}

	private void ValidateInputParametersToThisScript()
	{
		// Both limits must be positive; zero steps would divide by zero in Update.
		if (maxPositionsAmount <= 0)
			throw new Exception("Максимальное количество позиций, которые могут быть запомнены (maxPositionsAmount), должно быть положительным (>= 0)!");
		if (amountOfUpdatesForMovement <= 0)
			throw new Exception("Некорректное количество вызовов Update() (amountOfUpdatesForMovement) получено в качестве параметра! Значение должно быть >= 0");
	}
}
