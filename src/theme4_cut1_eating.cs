/*
 * Plays the closing eating cut: Start shows the scene, fits the camera to the background's width
 * with the camera's bottom edge on the background's bottom edge, and destroys the listed objects.
 * Update waits beforeStartDuration seconds, then once starts the so_good sound and the comics, and
 * requests the scene change once isPlaying(null) is false and the comics player reports finished.
 */
using UnityEngine;

public class theme4_cut1_eating : MonoBehaviour 
{
	public GameObject backgroundObject;
	public GameObject sceneObject;
	public GameObject comicsPrefab;
	public GameObject[] whatToDeleteFromScene;
	public float beforeStartDuration;

	private float currentTime;
	private bool startedSpeech;
	private comics_player player;
	private float timer;

	private void Start()
	{
		sceneObject.SetActive (true);
		sceneObject.GetComponent<appear_object> ().enabled = true;
		float backgroundHeight = backgroundObject.renderer.bounds.size.y;
		Camera.main.orthographicSize = camera_utils.getCameraOrthographicSizeByWidth (backgroundObject.renderer.bounds.size.x);
		Camera.main.transform.position = new Vector3 (
			backgroundObject.transform.position.x, 
			backgroundObject.transform.position.y - backgroundHeight * 0.5f + Camera.main.orthographicSize, 
			Camera.main.transform.position.z);
		foreach (GameObject what in whatToDeleteFromScene) {
			Destroy(what);
		}
	}

	private void Update()
	{
		timer += Time.deltaTime;
		if (timer < beforeStartDuration) {
			return;
		}
		if (!startedSpeech) {
			GetComponent<visual_manager>().play ("so_good", 0, float.MaxValue);
			player = new comics_player (comicsPrefab, GetComponent<visual_manager> ());
			player.play ();
			startedSpeech = true;
		}

		currentTime += Time.deltaTime;
		if (!GetComponent<visual_manager>().isPlaying(null) && player.finished()) 
		{	
			// Disabling first keeps the scene change from being requested again on later frames.
			enabled = false;
			scene_event_dispatcher.RequestSceneChange ();			
		}
	}
}
