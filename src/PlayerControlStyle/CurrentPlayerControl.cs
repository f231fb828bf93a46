/*
 * Holds a global flag that selects touch control.
 */
using UnityEngine;


namespace PlayerControlStyle {
    public static class CurrentPlayerControl
    {
        public static bool isTouch = true;
    }
    
}
