// Stand-in for Unity's UI (UnityEngine.UI) and the SceneManagement namespace: plain state that the
// host prints; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text { get; set; } = "";
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }
    }

    public class Button : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    /// <summary>The value stays within minValue..maxValue, as Unity's does.</summary>
    public class Slider : MonoBehaviour
    {
        float current;

        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public float value { get { return current; } set { current = System.Math.Clamp(value, minValue, maxValue); } }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Named by the game's scripts and not called.</summary>
    public static class SceneManager { }
}
