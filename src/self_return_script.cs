/*
 * Every frame, sends an object that is neither being dragged nor already returning back to its
 * first remembered position, once its position monitor holds more than one position.
 */
using UnityEngine;

#pragma warning disable 618

public class self_return_script : MonoBehaviour {
	void Update () {
		drag_and_drop_script dragAndDropScript = GetComponent<drag_and_drop_script>();
		position_2D_monitor positionMonitor = GetComponent<position_2D_monitor>();

		if (
		    		positionMonitor != null && dragAndDropScript != null
		    		&& !dragAndDropScript.IsObjectDragging()
		    		&& !positionMonitor.IsObjectComingBack() && positionMonitor.GetAmountOfPositionsInMemory() > 1
		    		) {
			positionMonitor.ReturnToFirstPosition();
		}
	}
}
