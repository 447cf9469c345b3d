using UnityEngine;

/// <summary>
/// Данный эпизод отправляет выбранное сообщение выбранным игровым объектам.
/// </summary>
public class send_message_episode : AbstractEpisode
{
    [SerializeField] GameObject[] targetObjects;

    /// <summary>
    /// Отправляемое сообщение.
    /// </summary>
    [SerializeField] string message;

    public static send_message_episode addToGameObject(GameObject gameObj, GameObject[] targets, string message)
    {
        var obj = gameObj.AddComponent<send_message_episode>();
        obj.targetObjects = targets;
        obj.message = message;
        return obj;
    }

    /// <summary>
    /// Окончательное сообщение моментально отсылается.
    /// </summary>
    void Start()
    {
        foreach (var targetObject in targetObjects)
        {
            // SendMessage with no receiver logs an error but does not stop the loop.
            targetObject.SendMessage(message);
        }
        FinishEpisode();
    }
}
