using UnityEngine;

/// <summary>
/// Базовый класс для любого отключателя подсказки.
/// </summary>
public abstract class HintDeactivator : MonoBehaviour
{
    /// <summary>
    /// Был ли отключатель подсказки проинициализирован?
    /// </summary>
    private bool initialized;

    /// <summary>
    /// Код, выполняемый после инициализации отключателя подсказки. 
    /// Чаще всего подписывается на события контроллера игры.
    /// </summary>
    public abstract void OnInit();

    /// <summary>
    /// Код, выполняемый после деинициализации отключателя подсказки.
    /// Чаще всего отписывается от событий контроллера игры,
    /// на которые был подписан отключатедь подсказки.
    /// </summary>
    public abstract void OnDeinitialize();

    /// <summary>
    /// Событие, вызываемое при срабатывании какого-либо отключателя подсказки (условия отключения подсказки выполнены).
    /// </summary>
    public event VoidDelegate ConditionsOfDeactivationAreSatisfied = delegate { };

    /// <summary>
    /// Инициализация отключателя подсказки. 
    /// Вызывает код, необходимый для правильного поведения отключателя подсказки.
    /// </summary>
    public void Init()
    {
        // Init and Deinitialize are paired by this flag, so repeated calls are ignored and OnInit
        // and OnDeinitialize each run once per cycle.
        if (initialized)
        {
            return;
        }
        initialized = true;
        OnInit();
    }

    /// <summary>
    /// Деинициализация отключателя подсказки.
    /// </summary>
    public void Deinitialize()
    {
        if (!initialized)
        {
            return;
        }
        initialized = false;
        OnDeinitialize();
    }

    /// <summary>
    /// Вызвать событие, которое возникает при срабатывании отключателя подсказки.
    /// Использовать при достижении условий отключения подсказки (при нажатии на игровую доску, ...).
    /// </summary>
    protected void DispatchDeactivationEvent()
    {
        // The no-op delegate as the default means raising with no subscribers does not throw.
        ConditionsOfDeactivationAreSatisfied();
    }
}
