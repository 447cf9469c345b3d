/*
 * Fires the character_has_stopped trigger on the assigned Animator when stopCharacterWalking is
 * invoked.
 */
using UnityEngine;

public class actions_of_character : MonoBehaviour 
{

	[SerializeField]
	private Animator animator;
	
	private void stopCharacterWalking()
	{
		animator.SetTrigger ("character_has_stopped");
	}
}
