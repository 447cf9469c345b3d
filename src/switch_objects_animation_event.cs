/*
 * Coroutine that activates objectToEnable, waits one frame, then deactivates this GameObject.
 */
using System.Collections;
using UnityEngine;

public class switch_objects_animation_event : MonoBehaviour {
    [SerializeField] private GameObject objectToEnable;

    IEnumerator Switch() {
        objectToEnable.SetActive(true);
        yield return null;
        gameObject.SetActive(false);
    }
}
