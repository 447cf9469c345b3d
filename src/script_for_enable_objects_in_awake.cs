/*
 * Waits one frame after Start begins, then activates one list of objects and deactivates another
 * through GameObjectService.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class script_for_enable_objects_in_awake : MonoBehaviour {

	[SerializeField]
	private List<UnityEngine.Object> objectsToEnable;

	[SerializeField]
	private List<UnityEngine.Object> objectsToDisable;

	private IEnumerator Start() {
		yield return null;

		GameObjectService.SetActive(objectsToEnable, true);
		GameObjectService.SetActive(objectsToDisable, false);
	}
}
