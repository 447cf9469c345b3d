/*
 * Activates objectToEnable on start, or deactivates it when deactivate is set, then after
 * enabledDuration seconds of frame time applies the reverse and removes this component.
 */
using UnityEngine;

public class enable_gameobject_for_period : MonoBehaviour
{
    public GameObject objectToEnable;
    public float enabledDuration = 1.0f;
    public bool deactivate;

    float time = 0.0f;

    void Start()
    {
        objectToEnable.SetActive(!deactivate);
    }

    void Update()
    {
        time += Time.deltaTime;
        if (time > enabledDuration)
        {
            objectToEnable.SetActive(deactivate);
            Destroy(this);
        }
    }

}
