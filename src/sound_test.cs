/*
 * Plays segments of one audio source on clicks. A click while it is silent starts playback at the
 * current entry's x seconds, and ticker counts play time. Once ticker exceeds y minus x, playback
 * stops and the index advances, wrapping to 0.
 */
using UnityEngine;

public class sound_test : MonoBehaviour {

	private int index = 0;
	private float ticker = 0;

	public GUIText text;
	public Vector2[] secondsStartXStopY;	//vector2d per start-stop

	private void Start() {
		GetComponent<AudioSource>().Stop();
	}
	private void Update() {
		if (GetComponent<AudioSource>().isPlaying) {
			ticker += Time.deltaTime;
		}
		if (Input.GetMouseButtonDown(0) && index < secondsStartXStopY.Length && !GetComponent<AudioSource>().isPlaying) {
			ticker = 0;
			GetComponent<AudioSource>().time = secondsStartXStopY[index].x;
			GetComponent<AudioSource>().Play();
		} else if (ticker > secondsStartXStopY[index].y - secondsStartXStopY[index].x && GetComponent<AudioSource>().isPlaying) {
			GetComponent<AudioSource>().Stop();
			index++; ticker = 0;
			if (index == secondsStartXStopY.Length) { index = 0; }
		} else {
			text.text = "Index: " + index.ToString() + "; seconds: " + ticker.ToString();
		}
	}
}
