/*
 * Fires the Cheddar_has_stopped trigger on the assigned Animator when stopCheddarWalking is
 * invoked.
 */
using UnityEngine;

public class actions_of_Cheddar : MonoBehaviour {

	[SerializeField]
	private Animator animator;

	private void stopCheddarWalking()
	{
		animator.SetTrigger ("Cheddar_has_stopped");
	}
}
