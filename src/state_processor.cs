using UnityEngine;

/// <summary>
/// Класс для работы со стеками состояний.
/// </summary>
public class state_processor : StateProcessor<string>
{
    public void addState(string stateName)
    {
        // Wraps the single name in a one-element array so the batch method handles both cases.
        addStates(new string[] { stateName });
    }
}
