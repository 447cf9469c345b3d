/*
 * Runs the I-spy activity as one Start coroutine: it plays the comics, the intro sound and each
 * episode in array order, each finishing before the next begins, then the final sound, a reward
 * and a wait until isPlaying(null) turns false. Finally it starts the scene's disappear effect and
 * hands control to the sushi activity.
 */
using System.Collections;
using UnityEngine;

public class theme4_activity11_ispy : MonoBehaviour 
{
	[SerializeField]
	private GameObject sceneObject;
	[SerializeField]
	private GameObject roadParent;
	[SerializeField]
	private GameObject chedderObject;
	[SerializeField]
	private GameObject comicsPrefab;
	[SerializeField]
	private i_spy_episode[] iSpyEpisodes;
	[SerializeField]
	private float moveSpeedInMeters;

	private IEnumerator Start ()
	{
		visual_manager visualManager = GetComponent<visual_manager> ();

		scene_event_dispatcher.SetupNextSceneLoad (scenes_enum.P1_5, -1f, false);

		// Rests Cheddar on the road: its centre is raised by half of each object's height above
		// the road's centre, so the two touch, then sunk 0.1 units.
		chedderObject.transform.position = new Vector3 (
			chedderObject.transform.position.x,
			roadParent.transform.position.y + chedderObject.renderer.bounds.size.y * 0.5f + roadParent.GetRendererBounds ().size.y * 0.5f - 0.1f, 
			chedderObject.transform.position.z);

		yield return null;
		
		yield return StartCoroutine (Coroutines.PlayComics (comicsPrefab, visualManager));

		yield return StartCoroutine (Coroutines.PlaySound ("lets_ispy", visualManager));

		foreach (i_spy_episode episode in iSpyEpisodes) {
			yield return StartCoroutine (Coroutines.ProcessEpisode (episode));
		}

		visualManager.play ("spy_final", 0, float.MaxValue);
		yield return new WaitForSeconds (6);

		yield return StartCoroutine (Coroutines.Reward (reward_enum.Game_11));

		yield return StartCoroutine (WaitForSoundStop ());

		sceneObject.GetComponent<disappear_object> ().enabled = true;

		GetComponent<theme4_activity12_sushi> ().enabled = true;
		enabled = false;
	}

	private IEnumerator WaitForSoundStop ()
	{
		while (GetComponent<visual_manager>().isPlaying(null)) {
			yield return null;
		}
	}
}
