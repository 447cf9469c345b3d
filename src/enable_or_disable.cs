using UnityEngine;


/// <summary>
/// Данный эпизод включают или отключает активность игровых объектов сцены.
/// </summary>
public class enable_or_disable : AbstractEpisode
{
    /// <summary>
    /// Выключить или включить указанные объекты.
    /// </summary>
    [SerializeField] bool disable;

     /// <summary>
     /// Игровые объекты над которыми будет произведена операция.
     /// </summary>
    [SerializeField] GameObject[] targetObjects;

    /// <summary>
    /// Включаем или отключаем указанные объекты и инициализируем завершения эпизода.
    /// </summary>
    void Start()
    {
        foreach (var targetObject in targetObjects)
        {
            // The flag is inverted: disable == true makes the objects inactive, and the default
            // false makes them active.
            targetObject.SetActive(!disable);
        }
        FinishEpisode();
    }
}
