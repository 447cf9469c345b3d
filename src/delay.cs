using UnityEngine;
using System;

/// <summary>
/// Скрипт - задержка. Приостанавливает работу сценария на время заданное время.
/// </summary>
public class delay : AbstractEpisode
{
    /// <summary>
    /// Время задержки в секундах.
    /// </summary>
    [SerializeField] float time;

    /// <summary>
    /// Накопленное к данному моменту времени.
    /// </summary>
    float elapsedTime;

    /// <summary>
    /// Builds a delay from code. The time is set right after AddComponent and before the first
    /// frame, so the check in Start sees the passed value.
    /// </summary>
    public static delay addToGameObject(GameObject gameObject, float time)
    {
        var newDelay = gameObject.AddComponent<delay>();
        newDelay.time = time;
        return newDelay;
    }
       
    /// <summary>
    /// Проверяем правильность задания времен задержки.
    /// </summary>
    void Start()
    {
        ValidateInputParametersToThisScript();
    }

    /// <summary>
    /// Накапливаем время.
    /// </summary>
    void Update()
    {
        // Time.deltaTime is scaled, so a zero timeScale pauses the delay.
        elapsedTime += Time.deltaTime;
        if (elapsedTime >= time)
        {
            FinishEpisode();
        }
    }

    void ValidateInputParametersToThisScript()
    {
        // A zero or negative time would finish on the first frame, so it is rejected as a setup
        // error.
        if (time <= 0.0f)
        {
            throw new Exception("Время проигрывания эпизода time должно быть положительным!");
        }
    }
}
