/*
 * Plays a sound effect every repeatTime seconds, repeatTimes times, then disables itself;
 * repeatTimes 0 repeats forever.
 */
using UnityEngine;

public class repeat_sound_effect : MonoBehaviour {

	public visual_manager visualManager = null;

	public string effectId;

	public int repeatTimes = 1;
	public float repeatTime = 10f;

	int repeatCounter = 0;

	float timer = 0f;

	void Start () 
	{
		// Starting at repeatTime makes the first play happen on the first frame.
		timer = repeatTime;
	}

	void Update ()
	{
		timer += Time.deltaTime;
		if (repeatCounter < repeatTimes || repeatTimes == 0)
		{
			if (timer > repeatTime)
			{
				timer = 0f;
				visualManager.playSoundEffect(effectId, 0.25f);
				repeatCounter++;
			}
		}
		else
		{
			enabled = false;
		}
	}
}
