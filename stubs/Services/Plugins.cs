// Stand-ins for small plugins the scripts call: the CN Controls virtual joystick (axes and buttons
// that the host sets by name), Unity Analytics (prints the event), the OneLine inspector attributes
// (they only steer the editor) and the Android bridge (a device with Play Services available).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly Dictionary<string, bool> buttons = new Dictionary<string, bool>();

        /// <summary>0 until the host sets it.</summary>
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static bool GetButton(string buttonName) { return buttons.TryGetValue(buttonName, out bool v) && v; }

        /// <summary>Host: holds the axis at value.</summary>
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        /// <summary>Host: holds the button down or lets it go.</summary>
        public static void SetButton(string buttonName, bool down) { buttons[buttonName] = down; }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            EngineHost.Print("analytics: " + customEventName + " {" + string.Join(", ", eventData.Select(p => p.Key + ": " + p.Value)) + "}");
        }
    }
}

namespace OneLine
{
    public class HideLabelAttribute : System.Attribute { }
    public class OneLineAttribute : System.Attribute { }
}

namespace UnityEngine
{
    /// <summary>A device stand-in: the calls the scripts make answer as on a phone with Play Services (result 0).</summary>
    public class AndroidJavaObject
    {
        protected readonly string className;

        public AndroidJavaObject(string className) { this.className = className; }

        public T Call<T>(string methodName, params object[] args)
        {
            return Answer<T>(methodName);
        }

        protected T Answer<T>(string member)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(className + "." + member);
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(methodName); }
        public T GetStatic<T>(string fieldName) { return Answer<T>(fieldName); }
    }
}
