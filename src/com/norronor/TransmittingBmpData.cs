using UnityEngine;

namespace com.norronor
{
    public class TransmittingBmpData : FlashSwitcherState
    {
        // The page receives the grab in pieces of this many characters, one piece per Update.
        const int CHUNK_LENGTH = 16384;

        int _sent;

        public TransmittingBmpData(string id, FlashSwitcher flashSwitcher) : base(id, flashSwitcher)
        {
            Debug.Log("-> TransmittingBmpData - created!");
        }

        public override void Enter()
        {
            Debug.Log("-> TransmittingBmpData::Enter()");
            _sent = 0;
        }

        /// <summary>
        /// Sends the next piece of the grab; once all is sent, moves on to rendering it.
        /// </summary>
        public override void Update()
        {
            string data = _flashSwitcher.ScreenGrabData;

            if (_sent < data.Length)
            {
                int length = System.Math.Min(CHUNK_LENGTH, data.Length - _sent);
                JSCaller.Call("transmitScreenGrabData", data.Substring(_sent, length));
                _sent += length;
            }

            if (_sent >= data.Length)
                _stateMachine.ChangeState(StateId.RENDERING_SCREEN_GRAB);
        }

        public override void Exit()
        {
            Debug.Log("-> TransmittingBmpData::Exit()");
        }
    }
}
