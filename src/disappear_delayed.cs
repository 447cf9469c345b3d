/*
 * Adds a disabled disappear_object set to disappearTime at start. Once delayBeforeDisappear
 * seconds have built up, it enables that fade and switches itself off, so the fade is triggered
 * only once.
 */
using UnityEngine;

public class disappear_delayed : MonoBehaviour {
    public float delayBeforeDisappear = 1;
    public float disappearTime = 1;

    float currentTime = 0;

    void Start () {
        disappear_object disappear = gameObject.AddComponent<disappear_object>();
        disappear.duration = disappearTime;
        disappear.shaderColorToFade = "_Color";
        disappear.doDestroy = false;
        disappear.enabled = false;
    }
	
	void Update () {
        currentTime += Time.deltaTime;
        if (currentTime > delayBeforeDisappear)
        {
            GetComponent<disappear_object>().enabled = true;
            enabled = false;
        }
	}
}
