/*
 * State that asks the page, through JSCaller, to run clearScreenGrabData on entry, then moves on
 * to the transmitting state.
 */
using UnityEngine;

namespace com.norronor
{
    public class ClearingBmpData : FlashSwitcherState
    {
        public ClearingBmpData(string id, FlashSwitcher flashSwitcher) : base(id, flashSwitcher)
        {
            Debug.Log("-> ClearBmpDataState - created!");
        }

        public override void Enter()
        {
            Debug.Log("-> ClearBmpDataState::Enter()");
            JSCaller.Call("clearScreenGrabData");
        }

        public override void Update()
        {
            // The switch comes on the first Update after Enter; the log text names this state
            // ClearBmpDataState.
            _stateMachine.ChangeState(StateId.TRANSMITTING_BMP_DATA);
        }

        public override void Exit()
        {
            Debug.Log("-> ClearBmpDataState::Exit()");
        }
    }
}
