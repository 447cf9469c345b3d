using UnityEngine;

/// <summary>
/// Quits the app as soon as its object starts.
/// </summary>
public class application_quit : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        Application.Quit();
    }
}
