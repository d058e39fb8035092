/*
 * Resting state of the switcher: entering it calls ChangeUpdatePool(-1), and with no Update
 * override it never leaves on its own.
 */
using UnityEngine;

namespace com.norronor
{
    public class Ready : FlashSwitcherState
    {
        public Ready(string id, FlashSwitcher flashSwitcher) : base(id, flashSwitcher)
        {
            Debug.Log("-> ReadyState - created!");
        }

        public override void Enter()
        {
            Debug.Log("-> ReadyState::Enter()");
            _flashSwitcher.ChangeUpdatePool(-1);
        }

        public override void Exit()
        {
            Debug.Log("-> ReadyState::Exit()");
        }
    }
}
