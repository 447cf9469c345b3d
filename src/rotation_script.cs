/*
 * Rotates the object every frame by a fixed Euler step, whose components Start negates when
 * particular local scale components are negative.
 */
using UnityEngine;

public class rotation_script : MonoBehaviour {
	[SerializeField]
	private Vector3 rotationPerSecond;

	/// <summary>
	/// Always false here, so the sign adjustment in Start always runs.
	/// </summary>
	private bool rotationPerSecondShouldbeFixed = false;

	private void Start() {
		if (!rotationPerSecondShouldbeFixed) {
			rotationPerSecond = new Vector3(transform.localScale.z < 0 ? rotationPerSecond.x * -1 : rotationPerSecond.x,
											transform.localScale.y < 0 ? rotationPerSecond.y * -1 : rotationPerSecond.y,
											transform.localScale.x < 0 ? rotationPerSecond.z * -1 : rotationPerSecond.z);
		}
	}

	void Update () {
		transform.Rotate(rotationPerSecond);
	}
}
