/*
 * Turns off this object's Animator when a capture is reported.
 */
using UnityEngine;

public class on_captured_actions : MonoBehaviour
{
    public void onCaptured()
    {
        gameObject.GetComponent<Animator>().enabled = false;
    }
}
