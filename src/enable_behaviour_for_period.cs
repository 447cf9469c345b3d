/*
 * Sets scriptToEnable's enabled flag to the opposite of deactivate on start, then, once
 * accumulated frame time exceeds enabledDuration, sets it to deactivate and removes itself.
 */
using UnityEngine;

public class enable_behaviour_for_period: MonoBehaviour 
{  
    public Behaviour scriptToEnable;
    public float enabledDuration = 1.0f;
    public bool deactivate;

    float time = 0.0f;

    void Start()
    {
        scriptToEnable.enabled = !deactivate;
    }

    void Update()
    {
        time += Time.deltaTime;
        if (time > enabledDuration) 
        {
            scriptToEnable.enabled = deactivate;
            Destroy(this);
        }
    }
}
