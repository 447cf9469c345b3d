/*
 * Makes the configured thief a child of this object and tells its on_captured_actions that it was
 * captured.
 */
using UnityEngine;

public class guards_actions : MonoBehaviour
{

    [SerializeField]
    private GameObject thief;

    void captureThief()
    {
        thief.transform.parent = gameObject.transform;
        thief.GetComponent<on_captured_actions>().onCaptured();
    }
}
