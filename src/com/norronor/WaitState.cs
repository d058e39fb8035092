/*
 * Counts down a fixed time from each Enter, then asks the state machine to switch to the
 * configured next state.
 */
using UnityEngine;

namespace com.norronor
{
    public class WaitState : State
    {
        protected float _waitTime;
        private float _timeRemaining;
        private string _nextStateId;

        public WaitState(string id, StateMachine stateMachine, float t, string nextStateId) : base(id, stateMachine)
        {
            _waitTime = t;
            _nextStateId = nextStateId;
        }

        public override void Enter()
        {
            _timeRemaining = _waitTime;
        }

        public override void Update()
        {
            _timeRemaining -= Time.deltaTime;
            // The test is strictly below zero: with t 0.5 and 0.2-second frames, the remaining
            // time goes 0.3, 0.1, -0.1, switching on the third Update.
            if (_timeRemaining < 0)
            {
                _stateMachine.ChangeState(_nextStateId);
            }
        }
    }
}
