/*
 * Blinks this object's renderer by toggling it every interval seconds while doBlink is set. On
 * mobile it registers as the input indicator, and only blink_start and blink_stop control it.
 * Elsewhere it stops and hides whenever the keyboard is off or its input is done.
 */
using UnityEngine;

public class theme13_arrow_blink : MonoBehaviour
{
    [SerializeField]
    native_keyboard keyboard;

    float timer;
    [SerializeField]
    float interval = 0.3f;
    bool doBlink = true;

    void Awake()
    {
        if (keyboard.onMobileOS())
        {
            native_input_utils.SetIndicator(gameObject);
        }
    }

    public void blink_start()
    {
        renderer.enabled = doBlink = true;
    }
    public void blink_stop()
    {
        renderer.enabled = doBlink = false;
    }

    void Update()
    {
        // The timer keeps counting while blinking is off, so the first toggle after blinking
        // resumes can come at once.
        timer += Time.deltaTime;
        if (timer > interval && doBlink)
        {
            timer = 0;
            renderer.enabled = !renderer.enabled;
        }

        if (keyboard.onMobileOS())
        {
            return;
        }

        if (keyboard.inputDone() || !keyboard.isOn())
        {
            doBlink = false;
            renderer.enabled = false;
        }
        else
        {
            doBlink = true;
        }
    }
}
