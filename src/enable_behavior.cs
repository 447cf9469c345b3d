using UnityEngine;


/// <summary>
/// Данный эпизод включает или выключает работу поведения на указанном объекте сцены. Например, скрипта звуковой дорожки
/// или эффекта castom_camera.
/// </summary>
public class enable_behavior : AbstractEpisode
{
    /// <summary>
    /// Объект компонента скрипта которым будет управлять эпизод.
    /// </summary>
    [SerializeField] Behaviour what;
    
    /// <summary>
    /// Включить скрипт или нет?
    /// </summary>
    [SerializeField] bool switchOn = true;


    /// <summary>
    /// Включаем или выключаем заданный скрипт.
    /// </summary>
    void Start()
    {
        // The episode finishes in the same Start, so a parent sees it as finished on its next
        // Update.
        what.enabled = switchOn;
        FinishEpisode();
    }
}
