/*
 * This delays an Animator's start. Start disables the Animator, and optionally the renderer.
 * Update adds frame time until it exceeds startWaitDuration, then re-enables both and disables
 * this component so the timer stops.
 */
using UnityEngine;

public class control_animator_start : MonoBehaviour
{
    [SerializeField]
    private float startWaitDuration;
    [SerializeField]
    private bool disableRenderAtStart;
    private float currentTime;

    // Use this for initialization
    void Start ()
    {
        GetComponent<Animator>().enabled = false;
        if (disableRenderAtStart)
        {
            renderer.enabled = false;
        }
    }

    // Update is called once per frame
    void Update ()
    {
	    currentTime += Time.deltaTime;
        // The comparison is strict, so with a wait of 0 the animator starts on the first Update
        // with a positive deltaTime.
        if (currentTime > startWaitDuration)
        {
            GetComponent<Animator>().enabled = true;
            if (disableRenderAtStart)
            {
                renderer.enabled = true;
            }
            this.enabled = false;
        }
	}
}
