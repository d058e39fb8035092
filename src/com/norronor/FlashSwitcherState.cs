/*
 * Base for the switcher states: ties each state to the switcher's own state machine and keeps the
 * switcher for subclasses.
 */
using UnityEngine;

namespace com.norronor
{
    public class FlashSwitcherState : State
    {
        protected FlashSwitcher _flashSwitcher;

        public FlashSwitcherState(string id, FlashSwitcher flashSwitcher) : base(id, flashSwitcher.StateMachine)
        {
            _flashSwitcher = flashSwitcher;
        }
    }
}
