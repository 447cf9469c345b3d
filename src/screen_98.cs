/*
 * Opening coroutine that turns off background music if a controller exists and waits two frames.
 * It then plays the comic, shows the lady, waits switchSceneTime seconds, hides the stage and
 * hands over to screen_99 on the same object.
 */
using UnityEngine;
using System.Collections;

public class screen_98 : MonoBehaviour {
    [SerializeField] private GameObject lady;
    [SerializeField] private GameObject stageObject;
    [SerializeField] private GameObject comics;
    [SerializeField] private float switchSceneTime = 2.0f;

    IEnumerator Start () {
        BackgroundMusicController bgm = BackgroundMusicController.GetInstance();
        if(bgm) bgm.enabled = false;
        yield return null;
        yield return null;
        yield return StartCoroutine(Coroutines.PlayComics(comics, GetComponent<visual_manager>()));
        lady.SetActive(true);
        yield return new WaitForSeconds(switchSceneTime);
        stageObject.SetActive(false);
        enabled = false;
        GetComponent<screen_99>().enabled = true;
	}	
}
