using UnityEngine;

/// <summary>
/// Класс подсказки, которая совершает отсылку сообщения с активным состоянием (т.е. enabled=true)
/// указанному игровому объекту
/// </summary>
public class send_message_hint : AbstractHint
{
    /// <summary>
    /// Объект, которому будет отослано сообщение
    /// </summary>
    [SerializeField]
    private GameObject objectToNotify;
	
    /// <summary>
    /// Сообщение, которое будет отослано указанному игровому объекту
    /// </summary>
    [SerializeField]
    private string message;
	
    /// <summary>
    /// Совершает отсылку сообщения указанному игровому объекту
    /// </summary>
    protected override void OnEnabled()
    {
        // SendMessage is called with no options, so Unity requires a receiver. If objectToNotify
        // has no method with this name, an error is logged.
        objectToNotify.SendMessage(message);
		
        // The hint does all its work in this single call, so it finishes in the same frame it is
        // enabled.
        IsFinished = true;			
    }
	
    /// <summary>
    /// Завершает работу подсказки после отключения подсказки, что фактически будет означать корректный
    /// сброс состояние подсказки
    /// </summary>
    protected override void OnDisabled()
    {
        // The hint is marked finished on disable as well. A hint disabled before it ever ran still
        // ends up in the finished state.
        IsFinished = true;		
    }
}
