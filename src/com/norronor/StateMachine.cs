using System.Collections.Generic;
using UnityEngine;

namespace com.norronor
{
    /// <summary>
    /// Holds its states by id and runs one at a time. A change runs the current state's Exit, then
    /// the new state's Enter; an unknown id throws.
    /// </summary>
    public class StateMachine
    {
        Dictionary<string, IState> _states = new Dictionary<string, IState>();
        IState _currentState;

        public void AddState(IState state)
        {
            _states.Add(state.Id, state);
        }

        public void ChangeState(string id)
        {
            IState nextState = _states[id];

            if (_currentState != null)
                _currentState.Exit();

            _currentState = nextState;
            _currentState.Enter();
        }

        public void Update()
        {
            if (_currentState != null)
                _currentState.Update();
        }
    }
}
