/*
 * Shows the target once the given sound has played past startTime and hides it once play time
 * passes endTime.
 */
using UnityEngine;

public class enable_object_when_sound_playing : MonoBehaviour 
{
	[SerializeField]
	private GameObject target;
	[SerializeField]
	private visual_manager visualManager;
	[SerializeField]
	private string soundID;
	[SerializeField]
	private float startTime;
	[SerializeField]
	private float endTime = float.MaxValue;
	[SerializeField]
	private bool workOnce = true;

	private bool alreadyEnabled;

	private void Update()
	{
		if (visualManager.isPlaying (soundID) && !alreadyEnabled 
		    && visualManager.playTime() > startTime)
			{
				alreadyEnabled = true;
				target.SetActive(true);
			}
		if (alreadyEnabled && visualManager.playTime() > endTime) 
		{
			target.SetActive(false);
			alreadyEnabled = false;
			// With workOnce false the component stays on, so the target can be shown again on a
			// later play.
			enabled = !workOnce;
		}
	}
}
