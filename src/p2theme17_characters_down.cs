/*
 * Slides the container every frame along the direction given by angle in degrees, at magnitude
 * units a second, and finishes the episode once duration seconds have passed.
 */
using UnityEngine;

public class p2theme17_characters_down : AbstractEpisode 
{
	[SerializeField] private GameObject container;
	[SerializeField] private float angle;
	[SerializeField] private float magnitude;
	[SerializeField] private float duration;
	
	private float time;
	
	// Update is called once per frame
	void Update () 
	{
		time += Time.deltaTime;
		if (time > duration)
			FinishEpisode();
		container.transform.position+= Time.deltaTime * magnitude * new Vector3(Mathf.Cos(Mathf.Deg2Rad * angle), Mathf.Sin(Mathf.Deg2Rad * angle));
	}
}
