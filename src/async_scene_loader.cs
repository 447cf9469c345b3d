/*
 * Preloads a chosen scene in the background and switches to it on demand. SetupNextSceneLoad arms
 * a timer. Once Update sees the timer pass LoadDelay, it starts the load with activation held
 * back. RequestSceneChange then lets the scene activate, starting the load itself if the delay has
 * not yet run out. LoadProgress reports -1 until a load exists.
 */
using UnityEngine;

public class async_scene_loader : MonoBehaviour, ScriptsPause.INotPausable, ISceneLoader
{
	private string scene;
	private AsyncOperation loadOperation;
	private float delayTimer;

    [SerializeField]
    private float loadDelayAfterSetup = 1.0f;

    private float _loadDelay;
    public float LoadDelay
    {
        get
        {
            return _loadDelay;
        }

        set
        {
            // Any negative value falls back to loadDelayAfterSetup, which is 1 second by default.
            _loadDelay = value < 0.0f ? loadDelayAfterSetup : value;
        }
    }

	void OnLevelWasLoaded (int level)
	{
		scene = null;
        loadOperation = null;
	}

	void Update()
	{
		if(scene != null && loadOperation == null)
		{
			delayTimer += Time.deltaTime;

			if(delayTimer > LoadDelay)
			{
				loadOperation = Application.LoadLevelAsync(scene);
				loadOperation.allowSceneActivation = false;
                scene = null;
				delayTimer = 0;
	        }
		}
	}

    public void SetupNextSceneLoad(string sceneName)
    {
        scene = sceneName;
        delayTimer = 0;
        loadOperation = null;
    }

	public void RequestSceneChange()
	{
        if (loadOperation == null)
        {
            loadOperation = Application.LoadLevelAsync(scene);
        }

		loadOperation.allowSceneActivation = true;
	}

    public float LoadProgress
    {
        get
        {
            return loadOperation != null ? loadOperation.progress : -1.0f;
        }
    }
}
