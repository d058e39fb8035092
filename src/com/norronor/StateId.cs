using UnityEngine;

namespace com.norronor
{
    /// <summary>
    /// Ids are matched as strings, so these values must equal the literals passed to ChangeState,
    /// such as "ready".
    /// </summary>
    public class StateId
    {
        public const string READY = "ready";
        public const string TAKING_SCREEN_GRAB = "taking_screen_grab";
        public const string CLEARING_BMP_DATA = "clearing_bmp_data";
        public const string TRANSMITTING_BMP_DATA = "transmitting_bmp_data";
        public const string RENDERING_SCREEN_GRAB = "rendering_screen_grab";
        public const string CALLING_REQUESTED_FUNCTION = "calling_requested_function";
    }
}
