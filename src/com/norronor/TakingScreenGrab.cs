using UnityEngine;

namespace com.norronor
{
    public class TakingScreenGrab : FlashSwitcherState
    {
        public TakingScreenGrab(string id, FlashSwitcher flashSwitcher) : base(id, flashSwitcher)
        {
            Debug.Log("-> TakingScreenGrab - created!");
        }

        public override void Enter()
        {
            Debug.Log("-> TakingScreenGrab::Enter()");
        }

        /// <summary>
        /// The grab is taken on the first Update after entering, once the frame is drawn.
        /// </summary>
        public override void Update()
        {
            _flashSwitcher.TakeScreenGrab();
            _stateMachine.ChangeState(StateId.CLEARING_BMP_DATA);
        }

        public override void Exit()
        {
            Debug.Log("-> TakingScreenGrab::Exit()");
        }
    }
}
