using UnityEngine;

/// <summary>
/// Реализует произнесение звука при неверном перемещении игрового объекта.
/// </summary>
public class invalid_move_handler : MonoBehaviour
{
    /// <summary>
    /// Имя звука, который будет проигрываться при неверном перемещении игрового объекта.
    /// </summary>
    [SerializeField]
    private string soundName;

    /// <summary>
    /// Ссылка на visual_manager
    /// </summary>
    [SerializeField]
    private visual_manager visualManager;

    /// <summary>
    /// Ссылка на менеджер перемещения игровых объектов.
    /// </summary>
    [SerializeField]
    private move_pieces_service moveService;

    private void OnEnable()
    {
        // Subscribing in OnEnable and unsubscribing in OnDisable keeps exactly one handler while
        // the component is active.
        moveService.InvalidMoveAttempt += HandleInvalidMoveAttempt;
    }

    private void OnDisable()
    {
        moveService.InvalidMoveAttempt -= HandleInvalidMoveAttempt;
    }
    
    /// <summary>
    /// Обрабатывает неверную попытку перемещения.
    /// </summary>
    /// <param name="sender"> Источник события. </param>
    /// <param name="e"> Аргумент события. </param>
    private void HandleInvalidMoveAttempt(object sender, move_pieces_service.MoveEventArgs e)
    {
        // The enabled check means no sound is played while the component is disabled, even if the
        // event still reaches this handler.
        if (enabled)
        {
            // The whole clip is played, from its start to its end.
            visualManager.play(soundName, 0, float.MaxValue);
        }
    }
}
