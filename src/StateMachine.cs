using System;
using System.Collections.Generic;

/// <summary>States with enter, update and exit actions; a state with a false condition is not entered.</summary>
public class StateMachine<T>
{
    private class State
    {
        public Action onEnter;
        public Action onUpdate;
        public Action onExit;
        public Func<bool> canEnter;
    }

    private readonly Dictionary<T, State> states = new Dictionary<T, State>();
    private T currentState;

    /// <summary>Checks the new state's condition, then runs the old state's exit and the new one's enter (also on re-setting it).</summary>
    public T CurrentState
    {
        get => currentState;
        set
        {
            states.TryGetValue(value, out State next);
            if (next?.canEnter != null && !next.canEnter())
            {
                return;
            }

            if (states.TryGetValue(currentState, out State previous))
            {
                previous.onExit?.Invoke();
            }

            currentState = value;
            next?.onEnter?.Invoke();
        }
    }

    public void AddState(T state, Action onEnter, Action onUpdate, Action onExit, Func<bool> canEnter)
    {
        states[state] = new State { onEnter = onEnter, onUpdate = onUpdate, onExit = onExit, canEnter = canEnter };
    }

    public void Update()
    {
        if (states.TryGetValue(currentState, out State state))
        {
            state.onUpdate?.Invoke();
        }
    }
}
