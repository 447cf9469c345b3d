using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of named states that a scene script steps through from its Update. The script calls
/// updateTime once a frame, asks stateName() which state it is in, does that state's set-up when
/// firstPass() is true and moves on with nextState, moveTo or checkStateTime.
/// </summary>
public class StateProcessor<T>
{
    private List<T> states = new List<T>();
    private int current;
    private float time;
    // True until a frame in which the state was handled has ended.
    private bool first = true;
    private bool handled;

    public void addStates(params T[] newStates)
    {
        states.AddRange(newStates);
    }

    // Puts a state right after the current one, so that nextState goes to it.
    public void insertState(T state)
    {
        states.Insert(noStates() ? states.Count : current + 1, state);
    }

    // Goes to the first state of that name and starts it again, even when it is the current one.
    public void moveTo(T state)
    {
        int index = states.IndexOf(state);
        if (index >= 0)
            enter(index);
    }

    // Drops the current state; the one after it becomes current, without a new first pass.
    public void removeCurrentState()
    {
        if (!noStates())
            states.RemoveAt(current);
    }

    public T stateName()
    {
        return noStates() ? default(T) : states[current];
    }

    public int stateNumber()
    {
        return current;
    }

    public float stateTime()
    {
        return time;
    }

    // True in the first frame in which the script handles the current state.
    public bool firstPass()
    {
        handled = true;
        return first;
    }

    // True when every state has been passed.
    public bool noStates()
    {
        return current >= states.Count;
    }

    // Moves on only when the condition holds, so a script can pass what it waits for.
    public void nextState(bool inActivity = true)
    {
        if (inActivity)
            enter(current + 1);
    }

    public void prevState()
    {
        enter(current > 0 ? current - 1 : 0);
    }

    // Moves on once the current state has lasted the given time.
    public void checkStateTime(float duration)
    {
        if (time >= duration)
            nextState();
    }

    public void updateTime()
    {
        updateTime(Time.deltaTime);
    }

    public void updateTime(float deltaTime)
    {
        if (handled)
            first = false;
        time += deltaTime;
    }

    private void enter(int index)
    {
        current = index;
        time = 0;
        first = true;
        handled = false;
    }
}
