// Stand-in for Unity's built-in components and assets: Camera, Rigidbody2D, colliders, Animator,
// AudioSource, renderers, ParticleSystem, Canvas and the asset types. No renderer and no collision
// detection: bodies move by gravity and velocity, contacts come from the host.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>An orthographic camera.</summary>
    public class Camera : Behaviour
    {
        float fixedAspect;

        public float orthographicSize { get; set; } = 5f;
        public float aspect { get { return fixedAspect > 0 ? fixedAspect : (float)Screen.width / Screen.height; } set { fixedAspect = value; } }

        /// <summary>The camera tagged MainCamera.</summary>
        public static Camera main
        {
            // Unity returns the first enabled Camera tagged MainCamera, but this stub takes the
            // first active object with that tag and does not check whether its Camera is enabled.
            get
            {
                GameObject g = GameObject.FindGameObjectWithTag("MainCamera");
                return g ? g.GetComponent<Camera>() : null;
            }
        }

        /// <summary>The camera that renders, which is the main one.</summary>
        public static Camera current { get { return main; } }

        float Height { get { return 2f * orthographicSize; } }
        float Width { get { return Height * aspect; } }

        /// <summary>
        /// This ignores the camera's rotation, unlike Unity, whose viewport conversions follow the
        /// camera's orientation.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / Width + 0.5f, (p.y - c.y) / Height + 0.5f, p.z - c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (v.x - 0.5f) * Width, c.y + (v.y - 0.5f) * Height, c.z + v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
        }
    }

    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public const float Gravity = -9.81f;

        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += force / mass * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);
        }

        public void MoveRotation(float angle)
        {
            // The angle is set at once here, whereas Unity applies MoveRotation during the next
            // physics update.
            transform.rotation = angle;
        }

        /// <summary>One fixed step: gravity times gravityScale, drag, then the velocity moves the body.</summary>
        internal void Step(float dt)
        {
            velocity = (velocity + new Vector2(0, Gravity * gravityScale * dt)) * (1f / (1f + dt * drag));
            transform.position += (Vector3)(velocity * dt);
        }
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
    }

    /// <summary>Prints what it plays; an inactive source plays nothing.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public void Play()
        {
            // An inactive source stays silent without the warning Unity logs when asked to play a
            // disabled source.
            if (gameObject.activeInHierarchy) EngineHost.Print("sound: " + name + " plays " + (clip ? clip.name : "nothing"));
        }

        public void Pause()
        {
            if (gameObject.activeInHierarchy) EngineHost.Print("sound: " + name + " paused");
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (gameObject.activeInHierarchy) EngineHost.Print("sound: " + (oneShot ? oneShot.name : "nothing"));
        }
    }

    public class AudioClip : Object { }
    public class Sprite : Object { }
    public class Material : Object { }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
    }

    public class TrailRenderer : Component
    {
        public Material material { get; set; }
    }

    public class ParticleSystem : Component { }
    public class Canvas : Behaviour { }
}
