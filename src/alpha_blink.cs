/*
 * Fades the object's material alpha out and back in by attaching and removing disappear_object and
 * appear_object components in turn, with a two-state state_processor that starts at "disappear".
 * Each finished fade raises a counter, and the component turns itself off once a positive times is
 * reached. Disabling or destroying removes any fade component still attached and sets the alpha to
 * the value captured on enable, or to zero when disappearOnDisable is set.
 */
using UnityEngine;

public class alpha_blink : MonoBehaviour
{
    public int times;
    public float fadeTime = 1.0f;
    public bool disappearOnDisable;
    private float originalAlpha = 1.0f;
    private state_processor states;
    private int timesCounter;
    private appear_object appear;
    private disappear_object disappear;


    void OnEnable()
    {
        // The alpha read here is what each appear pass restores and what OnDisable puts back.
        originalAlpha = gameObject.renderer.material.color.a;
        states = new state_processor();
        states.addStates(new string[] { "disappear", "appear" });
        timesCounter = 0;
    }

    void OnDisable()
    {
        states = null;

        if (appear) Destroy(appear);
        if (disappear) Destroy(disappear);

        Color c = gameObject.renderer.material.color;

        if (!disappearOnDisable)
            c.a = originalAlpha;
        else c.a = 0;

        gameObject.renderer.material.color = c;
    }

    void OnDestroy()
    {
        // Destruction runs the same cleanup as disabling.
        OnDisable();
    }

    void Update()
    {
        states.updateTime(Time.deltaTime);

        //loop control
        if (times > 0 && timesCounter == times)
        {
            // times counts single fades, not whole blinks. With times = 3 the object fades out,
            // in, then out again before disabling runs OnDisable. Zero or less never stops.
            enabled = false;
            return;
        }

        if (states.stateName() == "appear")
        {
            if (states.firstPass())
            {
                Color c = gameObject.renderer.material.color;
                c.a = originalAlpha;
                gameObject.renderer.material.color = c;
                appear = gameObject.AddComponent<appear_object>();
                appear.duration = fadeTime;
                appear.shaderColorToFade = "_Color";
                appear.enabled = true;
            }
            if (states.stateTime() > fadeTime)
            {
                Destroy(appear);
                states.prevState();
                timesCounter++;
                // Returning keeps the disappear branch below from starting its first pass in this
                // same frame.
                return;
            }
        }

        if (states.stateName() == "disappear")
        {
            if (states.firstPass())
            {
                disappear = gameObject.AddComponent<disappear_object>();
                disappear.duration = fadeTime;
                disappear.doDestroy = false;
                disappear.shaderColorToFade = "_Color";
                disappear.enabled = true;
            }
            if (states.stateTime() > fadeTime)
            {
                Destroy(disappear);
                states.nextState(true);
                timesCounter++;
                return;
            }
        }
    }
}
