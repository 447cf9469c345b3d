/*
 * Scales the object once at start by 1.25 over the screen aspect ratio; on a 1.25 screen the scale
 * stays unchanged.
 */
using UnityEngine;

public class skip_button_originalize_size : MonoBehaviour
{
    const float originalAspect = 1.25f;
    // Use this for initialization
    void Start()
    {
        transform.localScale *= originalAspect / ((float)Screen.width / (float)Screen.height);
    }

}
