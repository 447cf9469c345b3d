/*
 * Fires one trigger on every Animator in animators, so triggerStop sends "stop" to all of them at
 * once.
 */
using UnityEngine;

public class actions_of_characters : MonoBehaviour 
{
	#region Variables declaration section
	[SerializeField]
	private Animator[] animators;
	#endregion

	#region Private functions declaration section
	private void triggerAnim (string trigger)
	{
		foreach ( Animator a in animators )
		{
			a.SetTrigger ( trigger );
		}
	}

	private void triggerStop ()
	{
		triggerAnim ("stop");
	}
	#endregion
}
