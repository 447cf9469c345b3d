using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Базовый класс для подсказки.
/// Содержит основные свойства и поведение, которые должны быть у любой подсказки.
/// </summary>
public abstract class AbstractHint : MonoBehaviour
{
    public const float DEFAULT_DURATION = 2f;

    /// <summary>
    /// Время ожидания перед отключением подсказки, после того,
    /// как сама подсказка закончила свою работу
    /// </summary>
    public float delayToDisable;

    /// <summary>
    /// Коллекция классов с описанием поведения статичных объектов класса, 
    /// который в дальнейшем выступает в роли отключателя подсказки - 
    /// они следят за выполнением того или иного условия для отключения подсказки.
    /// </summary>
    public List<HintDeactivator> hintDeactivators;

    /// <summary>
    /// Counts up only while IsFinished is true; resetState zeroes it on every Enable.
    /// </summary>
    private float elapsedTimeAfterFinished = 0f;

    /// <summary>
    /// Keeps the deactivators subscribed in Enable so Disable unsubscribes the same set.
    /// </summary>
    private List<HintDeactivator> monitoringHintDeactivators = new List<HintDeactivator>();

    protected abstract void OnEnabled();
    protected abstract void OnDisabled();

    /// <summary>
    /// Активация подсказки.
    /// Запускает основное поведение подсказки - активирует(или что-то другое, 
    /// в зависимости от назначения) игровой объект, формирует анимацию блинка 
    /// игрового объекта, или что-то другое, в зависимости от назначения.
    /// </summary>
    public void Enable()
    {
        // The MonoBehaviour enabled flag doubles as the "hint is running" state, so a second
        // Enable while running does nothing.
        if (!enabled)
        {
            if (hintDeactivators != null)
            {
                foreach (HintDeactivator hintDeactivator in hintDeactivators)
                {
                    // Init is guarded inside HintDeactivator, so a deactivator shared by several
                    // hints subscribes to its source only once.
                    hintDeactivator.Init();

                    if (monitoringHintDeactivators == null)
                    {
                        monitoringHintDeactivators = new List<HintDeactivator>();
                    }
                    
                    // Entries are added on every Enable and this list is never cleared, so it
                    // grows by the deactivator count each run and Disable walks the older entries
                    // too.
                    monitoringHintDeactivators.Add(hintDeactivator);
                    hintDeactivator.ConditionsOfDeactivationAreSatisfied += OnConditionsOfDeactivationAreSatisfied;
                }
            }

            // Reset must come before OnEnabled, because many hints set IsFinished to true inside
            // OnEnabled and a later reset would undo it.
            resetState();

			enabled = true;
            OnEnabled();
        }
    }

    /// <summary>
    /// Деактивация подсказки.
    /// Останавливает основное поведение подсказки.
    /// </summary>
    public void Disable()
    {
        if (enabled)
        {
            // Every deactivator is unsubscribed and deinitialized before OnDisabled, so a
            // deactivator event cannot call Disable again during cleanup.
            foreach (HintDeactivator hintDeactivator in monitoringHintDeactivators)
            {
                hintDeactivator.ConditionsOfDeactivationAreSatisfied -= OnConditionsOfDeactivationAreSatisfied;
                hintDeactivator.Deinitialize();
            }

			// Cleared before OnDisabled, so a nested Disable reached from OnDisabled sees the hint
			// as already off and returns.
			enabled = false;
            OnDisabled();
        }
    }

    protected bool IsFinished
    {
        get;
        set;
    }

    /// <summary>
    /// Unity calls Update only while enabled is true, so a disabled hint neither updates nor counts
    /// its delay.
    /// </summary>
    protected void Update()
    {
        if (!IsFinished)
        {
            OnUpdate();
        }
        else
        {
            elapsedTimeAfterFinished += Time.deltaTime;

            // With delayToDisable at 0 or below, the hint disables on the first frame after it
            // finishes; with 2 and 0.5 s frames it disables on the fourth finished frame.
            if (elapsedTimeAfterFinished >= delayToDisable)
            {
                Disable();
            }
        }
    }

    protected virtual void OnUpdate() { }

    private void OnConditionsOfDeactivationAreSatisfied()
    {
        Disable();
    }

    private void resetState()
    {
        IsFinished = false;
        elapsedTimeAfterFinished = 0f;
    }
}
