/*
 * Shows the stage, plays its comic and starts the stage's disappear effect, then disables itself
 * and enables screen_100 on the same object.
 */
using UnityEngine;
using System.Collections;

public class screen_99 : MonoBehaviour {
    [SerializeField] private GameObject stageObject;
    [SerializeField] private GameObject comics;
    [SerializeField] private visual_manager visualManager;

    IEnumerator Start () {
        stageObject.SetActive(true);
        yield return StartCoroutine(Coroutines.PlayComics(comics, visualManager));
        stageObject.GetComponent<disappear_object>().enabled = true;
        enabled = false;
        GetComponent<screen_100>().enabled = true;
	}
}
