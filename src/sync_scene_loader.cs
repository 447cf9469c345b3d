/*
 * Loads the remembered scene synchronously on request. The name is cleared to empty after each
 * load, and LoadProgress reports 1 while a name is set and -1 when it is empty.
 */
using UnityEngine;

//the simplest stub implementation
public class sync_scene_loader : MonoBehaviour, ISceneLoader
{
    private string scene;

    private void OnLevelWasLoaded(int level) 
    {
        scene = string.Empty;
	}

	public void SetupNextSceneLoad(string sceneName) 
	{
		scene = sceneName;
	}

	public void RequestSceneChange()
	{
		Application.LoadLevel (scene);
	}

    public float LoadProgress
    {
        get 
        {
            if (scene != string.Empty)
            {
                return 1f;
            }

            return -1f;
        }
    }
}
