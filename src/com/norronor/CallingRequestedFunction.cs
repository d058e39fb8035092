/*
 * State that has the switcher call its requested function when entered, then moves to READY.
 */
using UnityEngine;

namespace com.norronor
{
    public class CallingRequestedFunction : FlashSwitcherState
    {
        public CallingRequestedFunction(string id, FlashSwitcher flashSwitcher) : base(id, flashSwitcher)
        {
            Debug.Log("-> CallingRequestedFunction - created!");
        }

        public override void Enter()
        {
            Debug.Log("-> CallingRequestedFunction::Enter()");
            _flashSwitcher.CallRequestedFunction();
        }

        public override void Update()
        {
            // The switch happens on the first Update after Enter, so READY's Enter follows the
            // requested call.
            _stateMachine.ChangeState(StateId.READY);
        }

        public override void Exit()
        {
            Debug.Log("-> CallingRequestedFunction::Exit()");
        }
    }
}
