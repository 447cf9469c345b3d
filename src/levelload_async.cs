using UnityEngine;

/// <summary>
/// Скрипт для асинхронной загрузки следующего уровня (сцены): загрузка начинается
/// по истечении задержки от старта уровня, а переход к загруженной сцене
/// совершается только по вызову StartNextLevel
/// </summary>
public class levelload_async : MonoBehaviour
{
    /// <summary>
    /// Задержка от старта уровня до начала загрузки следующего уровня
    /// </summary>
    [SerializeField]
    private float delayLoadFromLevelStart;

    /// <summary>
    /// Операция асинхронной загрузки следующего уровня
    /// </summary>
    private AsyncOperation loadOperation;

    /// <summary>
    /// Время, прошедшее от старта уровня
    /// </summary>
    private float time;

    /// <summary>
    /// Имя следующего уровня (сцены)
    /// </summary>
    [SerializeField]
    private string nextSceneName = "dummy_final";

    /// <summary>
    /// Начинает асинхронную загрузку следующего уровня по истечении задержки
    /// </summary>
    private void Update()
    {
        if (loadOperation == null)
        {
            time += Time.deltaTime;

            // The comparison is strict, so a zero delay starts loading on the first frame with
            // positive deltaTime.
            if (time > delayLoadFromLevelStart)
            {
                loadOperation = Application.LoadLevelAsync(nextSceneName);
                // With activation disallowed, Unity holds the load at about 0.9 progress and does
                // not switch scenes until it is allowed.
                loadOperation.allowSceneActivation = false;
            }
        }
    }

    /// <summary>
    /// Разрешает переход к загруженному уровню
    /// </summary>
    public void StartNextLevel()
    {
        // A call made before loading has started only logs an error. It is not remembered, so it
        // must be repeated later.
        if (loadOperation != null)
        {
            loadOperation.allowSceneActivation = true;
        }
        else
        {
            Debug.LogError("Load operation has not started!");
        }
    }
}
