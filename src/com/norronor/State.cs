/*
 * Base state holding an id and its owning state machine; Enter, Update and Exit do nothing, so
 * subclasses override only the steps they need.
 */
using UnityEngine;

namespace com.norronor
{
    public class State : IState
    {
        protected StateMachine _stateMachine;
        protected string _id = string.Empty;

        public State(string id, StateMachine stateMachine)
        {
            _id = id;
            _stateMachine = stateMachine;
        }

        public string Id
        {
            get { return _id; }
        }

        public virtual void Enter()
        {

        }

        public virtual void Update()
        {

        }

        public virtual void Exit()
        {

        }
    }
}
