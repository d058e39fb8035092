using UnityEngine;

namespace com.norronor
{
    /// <summary>
    /// Calls a page function the way the portal page needs it: the game frame is grabbed and
    /// handed to the page, which shows it in place of the game, and only then is the function
    /// called. The states run in this order: ready, taking_screen_grab, clearing_bmp_data,
    /// transmitting_bmp_data, rendering_screen_grab, calling_requested_function, ready.
    /// </summary>
    public class FlashSwitcher : IStateable
    {
        StateMachine _stateMachine;
        CallArgs _requestedCall;
        string _screenGrabData = string.Empty;
        int _updatePool = -1;

        public FlashSwitcher()
        {
            _stateMachine = new StateMachine();
            _stateMachine.AddState(new Ready(StateId.READY, this));
            _stateMachine.AddState(new TakingScreenGrab(StateId.TAKING_SCREEN_GRAB, this));
            _stateMachine.AddState(new ClearingBmpData(StateId.CLEARING_BMP_DATA, this));
            _stateMachine.AddState(new TransmittingBmpData(StateId.TRANSMITTING_BMP_DATA, this));
            _stateMachine.AddState(new RenderingScreenGrab(StateId.RENDERING_SCREEN_GRAB, this));
            _stateMachine.AddState(new CallingRequestedFunction(StateId.CALLING_REQUESTED_FUNCTION, this));
            _stateMachine.ChangeState(StateId.READY);
        }

        public StateMachine StateMachine
        {
            get { return _stateMachine; }
        }

        /// <summary>
        /// The grab as base64 PNG text, as the page receives it.
        /// </summary>
        public string ScreenGrabData
        {
            get { return _screenGrabData; }
        }

        /// <summary>
        /// A new request replaces one still under way and starts again from the screen grab.
        /// </summary>
        public void Call(CallArgs callArgs)
        {
            _requestedCall = callArgs;
            ChangeUpdatePool(0);
            _stateMachine.ChangeState(StateId.TAKING_SCREEN_GRAB);
        }

        /// <summary>
        /// Runs the current state while the switcher is in an update pool; pool -1 means idle.
        /// Must run once the frame is drawn, so that the grab reads the finished frame.
        /// </summary>
        public void Update()
        {
            if (_updatePool >= 0)
                _stateMachine.Update();
        }

        public void TakeScreenGrab()
        {
            Texture2D grab = new Texture2D(Screen.width, Screen.height);
            grab.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            _screenGrabData = System.Convert.ToBase64String(grab.EncodeToPNG());
            Object.Destroy(grab);
        }

        public void CallRequestedFunction()
        {
            JSCaller.Call(_requestedCall);
        }

        public void ChangeUpdatePool(int pool)
        {
            _updatePool = pool;
        }
    }
}
