/*
 * Controls scene flow. Static calls record the next scene, and one persistent instance relays it
 * to a sync or async loader and drives its scene_event_handler list. Handlers get
 * OnSceneFirstUpdate on the first Update after a load and OnSceneUpdate every frame. Once a change
 * is requested, the load starts only on a frame where every handler reports ready.
 */
using UnityEngine;

public class scene_event_dispatcher : MonoBehaviour, ScriptsPause.INotPausable {

	public static scene_event_dispatcher Instance{ get; private set; }

	[SerializeField] private bool useAsyncLoad;
	[SerializeField] private async_scene_loader asyncLoader;
	[SerializeField] private scene_event_handler[] handlers;

	private bool newSceneLoaded = false;

	/// <summary>
	/// Static, so requests made before the instance exists survive; nextSceneRequestedOriginalName
	/// keeps the name from before any map redirect.
	/// </summary>
	private static bool nextSceneStartRequested = false;
	private static string nextSceneNameToLoad = null;
	private static string nextSceneRequestedOriginalName = null;

    private ISceneLoader SceneLoader { get; set; }

    public static void SetupNextSceneLoad(scenes_enum scene, float asyncDelay = -1f, bool forceSwitchScene = false)
    {
        SetupNextSceneLoad(scene.AsString(), asyncDelay, forceSwitchScene);
    }

    public static void SetupNextSceneLoad(string unitySceneName, float asyncDelay = -1f, bool forceSwitchScene = false) {
        // A new setup cancels any pending request until RequestSceneChange is called again.
        nextSceneStartRequested = false;
        nextSceneNameToLoad = nextSceneRequestedOriginalName = unitySceneName;
		// Unless forced, a theme's first scene is swapped for the map that map_episode picks,
		// while handlers still receive the original name.
		if (map_episode.sceneIsThemeStart (nextSceneNameToLoad) && !forceSwitchScene) {
			nextSceneNameToLoad = map_episode.getMapForNextScene (nextSceneNameToLoad);
		}

        if (Instance)
        {
            // The delay goes to asyncLoader whichever loader is active.
            Instance.asyncLoader.LoadDelay = asyncDelay;
            Instance.SceneLoader.SetupNextSceneLoad(nextSceneNameToLoad);
        }
    }

	public static void RequestSceneChange() {
		nextSceneStartRequested = true;
		// With no dispatcher, the level loads at once and handler readiness is skipped.
		if (!Instance) {
			Application.LoadLevel(nextSceneNameToLoad);
		}
	}

	public static float GetAsyncLoadProgress() {
		if (Instance) {
            return Instance.SceneLoader.LoadProgress;
		}

		return -1f;
	}

	public static GameObject getSceneFlowControllerObject() {
		if (Instance) {
			return Instance.gameObject;
		}
		return null;
	}

	//
	// MonoBehaviour
	//

	private void Start() {

		// The first instance becomes the singleton and picks its loader; any later copy destroys
		// itself.
		if (Instance == null) {
			Instance = this;
			if (useAsyncLoad) {
                SceneLoader = asyncLoader;
			} else {
                SceneLoader = gameObject.AddComponent<sync_scene_loader>();
            }

			DontDestroyOnLoad(gameObject);
			// A scene set up before this instance existed is handed on to its loader.
			if (nextSceneNameToLoad != null) SceneLoader.SetupNextSceneLoad(nextSceneNameToLoad);
		} else {
			Destroy(gameObject);
        }

		newSceneLoaded = true;
	}
	
	/// <summary>
	/// Child cameras copy the main camera's size after each load and its position every frame.
	/// </summary>
	private void adjustAttachedCamerasSize() {
		Camera[] cameras = base.GetComponentsInChildren<Camera> ();
		foreach (Camera camera in cameras) {
			camera.orthographicSize = Camera.main.orthographicSize;
		}
	}
	
	private void adjustAttachedCamerasPosition() {
		Camera[] cameras = base.GetComponentsInChildren<Camera> ();
		foreach (Camera camera in cameras) {
			camera.gameObject.transform.position = Camera.main.transform.position;
		}
	}

	private void OnLevelWasLoaded(int level) {
		newSceneLoaded = true;
		// A request left from the old scene is dropped here, before the new scene's Starts can make theirs.
		nextSceneStartRequested = false;
	}

	private void Update() {
		if (newSceneLoaded) {
			newSceneLoaded = false;
			
			foreach (scene_event_handler handler in handlers) {
				handler.OnSceneFirstUpdate();
			}

			adjustAttachedCamerasSize();
		}
		
		foreach (scene_event_handler handler in handlers) {
			handler.OnSceneUpdate();
		}

		adjustAttachedCamerasPosition ();

		if (nextSceneStartRequested) {
			bool ready = true;
			foreach (scene_event_handler handler in handlers) {
				// The call sits in its own statement before the &=, so every handler is polled
				// each frame even after one says no; handlers do their leave work inside this
				// call.
				bool isReadyRes = handler.OnLeaveSceneIsReady(nextSceneRequestedOriginalName);
				ready &= isReadyRes;
			}
			
			if (ready) {
				// Clearing the flag first keeps the load from being requested again on later
				// frames.
				nextSceneStartRequested = false;
                SceneLoader.RequestSceneChange();
			}
		}
	}
}
