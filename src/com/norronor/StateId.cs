/*
 * Shared string ids for the switcher states; the states pass these to ChangeState to name the
 * state they move to next.
 */
using UnityEngine;

namespace com.norronor
{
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
