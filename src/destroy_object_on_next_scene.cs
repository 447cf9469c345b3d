/*
 * Keeps its object alive across scene loads and destroys it once more scenes have loaded than
 * scenesDeepening allows, or when a listed scene loads.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class destroy_object_on_next_scene : MonoBehaviour
{
    [SerializeField]
    string[] destroyOnScene;
    string currentLevel;
    int scenesCounter = 0;
    [SerializeField]
    int scenesDeepening=2;

    void __I_AM_IOS_LINQ_HACK_FUNC()
    {
        List<int> list = new List<int>();
    }

    // Use this for initialization
    void Start()
    {
        if (scenesDeepening > 0)
            DontDestroyOnLoad(gameObject);
        else
            Destroy(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        // currentLevel starts null, so the first frame counts the starting scene: with
        // scenesDeepening 2 the object is destroyed on entering the third scene.
        if (currentLevel != Application.loadedLevelName)
        {
            currentLevel = Application.loadedLevelName;
            scenesCounter++;
            if (scenesCounter > scenesDeepening || destroyOnScene.Any(scene => scene == currentLevel))
            {
                Destroy(gameObject);
            }
        }
    }
}
