/*
 * Blinks the alpha of one target object by attaching an alpha_blink component with the configured
 * fade time and count on enable, then watches that component each frame. Once it is no longer
 * enabled, the hint is marked finished, so the base class disables it after delayToDisable.
 */
using UnityEngine;

/// <summary>
/// Подсказка, формирующая анимацию блинка alpha-значения цвета объекта.
/// </summary>
public class blink_object_alpha_hint : AbstractHint
{
    /// <summary>
    /// Игровой объект, который нужно замигать
    /// </summary>
    public GameObject objectToBlink;

    private alpha_blink alphaBlinkComponent;

    public int halfBlinkTimes = 2;
    public float halfBlinkTime = 0.5f;

    protected override void OnEnabled()
    {
        if (objectToBlink)
        {
            alphaBlinkComponent = objectToBlink.AddComponent<alpha_blink>();
            alphaBlinkComponent.disappearOnDisable = false;
            alphaBlinkComponent.fadeTime = halfBlinkTime;
            alphaBlinkComponent.times = halfBlinkTimes;
            alphaBlinkComponent.enabled = true;

            IsFinished = false;
        }
        else
        {
            //nothing to blink! 
            IsFinished = true;
        }
    }
    
    protected override void OnDisabled()
    {
        if (alphaBlinkComponent)
        {
            GameObject.Destroy(alphaBlinkComponent);
        }

        IsFinished = true;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        // This runs only while IsFinished is false, so when there is no objectToBlink this null
        // component is never read here.
        if (!alphaBlinkComponent.enabled)
        {
            IsFinished = true;
            GameObject.Destroy(alphaBlinkComponent);
        }
    }
}
