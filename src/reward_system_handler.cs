/*
 * Keeps the rewards system matched to the main camera's zoom. On each LateUpdate and each first
 * scene update, it scales the system by the new orthographic size divided by the last one seen,
 * then places it. During a scene the system is parented to the camera, and it returns to its old
 * parent on leaving.
 */
using UnityEngine;

public class reward_system_handler : scene_event_handler {

	private Transform originalTransformParent;
	private float previousCameraSize;

	public override void OnSceneFirstUpdate() {
		// previousCameraSize divides the scale ratio, so zero is rejected with an exception.
		if (previousCameraSize == 0) {
			throw new UnityException ("Некорректное значение previousCameraSize (previousCameraSize не может быть 0)!");
		}

		rewards_system rewardsSystem = rewards_system.GetInstance();
		ModifyScaleOfRewardsSystem();
		rewardsSystem.PlaceRewardsSystem();
		originalTransformParent = rewardsSystem.gameObject.transform.parent;
		rewardsSystem.gameObject.transform.parent = Camera.main.transform;
	}

	public override bool OnLeaveSceneIsReady(string nextSceneName) {
		rewards_system.GetInstance ().gameObject.transform.parent = originalTransformParent;
		return base.OnLeaveSceneIsReady (nextSceneName);
	}
	
	private void Awake() {
		Init ();
	}
	
	private void LateUpdate() {
		if (previousCameraSize == 0) {
			throw new UnityException ("Некорректное значение previousCameraSize (previousCameraSize не может быть 0)!");
		}

		rewards_system rewardsSystem = rewards_system.GetInstance();
		ModifyScaleOfRewardsSystem();
		rewardsSystem.PlaceRewardsSystem();
	}

	private void ModifyScaleOfRewardsSystem() {
		rewards_system rewardsSystem = rewards_system.GetInstance();
		// A size going from 5 to 6 scales by 1.2; an unchanged size gives 1.
		rewardsSystem.ModifyScaleOfRewardsSystem (Camera.main.orthographicSize / previousCameraSize);
		previousCameraSize = Camera.main.orthographicSize;
	}
	
	private void Init() {
		previousCameraSize = Camera.main.orthographicSize;
	}
	
}
