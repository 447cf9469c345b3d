using UnityEngine;

/// <summary>
/// Slides the object left at a constant speed and never stops on its own; move_camera_intro
/// disables it.
/// </summary>
public class move_logo_intro : MonoBehaviour
{
    public float moveSpeedInMetersInSeconds;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        transform.Translate(new Vector3(-Time.deltaTime * moveSpeedInMetersInSeconds, 0, 0));
    }
}
