/*
 * State that asks the page to run renderScreenGrab on entry, then hands over to the state that
 * calls the requested function.
 */
using UnityEngine;

namespace com.norronor
{
    public class RenderingScreenGrab : FlashSwitcherState
    {
        public RenderingScreenGrab(string id, FlashSwitcher flashSwitcher) : base(id, flashSwitcher)
        {
            Debug.Log("-> RenderingScreenGrab - created!");
        }

        public override void Enter()
        {
            Debug.Log("-> RenderingScreenGrab::Enter()");
            JSCaller.Call("renderScreenGrab");
        }

        public override void Update()
        {
            // Moves on at the first Update after Enter, continuing the chain that
            // CallingRequestedFunction ends in READY.
            _stateMachine.ChangeState(StateId.CALLING_REQUESTED_FUNCTION);
        }

        public override void Exit()
        {
            Debug.Log("-> RenderingScreenGrab::Exit()");
        }
    }
}
