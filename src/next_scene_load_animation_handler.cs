/*
 * Holds each scene change until a loading animation finishes. The first readiness poll freezes
 * scripts, animators, colliders and the visual_manager, then spawns an animation that survives the
 * load. Later polls answer true once it completes. After the new level loads, the object lives on
 * for animationDurationOnNewScene seconds and is then destroyed.
 */
using UnityEngine;
using System.Collections;

public class next_scene_load_animation_handler : scene_event_handler {
	
	[SerializeField] private GameObject animationPrefab;
	[SerializeField] private float objectZOffsetToCamera = -0.1f;
	[SerializeField] private float animationDurationOnNewScene = 1f;

	private GameObject animationObject;

	private IEnumerator OnLevelWasLoaded(int level) {
		if (animationObject && animationDurationOnNewScene > 0)
			yield return new WaitForSeconds(animationDurationOnNewScene);

		Destroy(animationObject);
		// Clearing the field lets the next scene change start a fresh animation.
		animationObject = null;
	}

	public override bool OnLeaveSceneIsReady(string nextSceneName) {
		if (animationObject == null) {
	        GameService.PauseScripts(null);
            GameService.PauseAnimators();
            GameService.DisableColliders(new Collider2D[0]);
			
			visual_manager visManager = FindObjectOfType<visual_manager>();
			if (visManager) {
				visManager.stop();
			}
			
			animationObject = Instantiate(animationPrefab) as GameObject;
			animationObject.SetActive(true);
			
			DontDestroyOnLoad(animationObject);
		} else {
			if (animationObject.GetComponent<scene_loading_animation>().IsAnimationCompleted) {
            	GameService.UnpauseScripts();
                GameService.UnpauseAnimators();
                GameService.EnableColliders();
				return true;
			}
		}
		
		return false;
	}
}
