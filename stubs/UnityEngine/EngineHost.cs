// Stand-in for the Unity player loop: the host (the start, or a test) calls Frame() for each fixed
// step. Messages are found by name, as Unity does: Awake, Start, FixedUpdate, Update,
// OnTriggerEnter2D, OnCollisionEnter2D, OnDestroy; Invoke calls run on scaled time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float Step = 0.02f;

        internal class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float due, repeat;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>Where the game's logs, sounds, dialogs and ads are printed.</summary>
        public static TextWriter Out { get; set; } = Console.Out;

        public static void Print(string line)
        {
            Out.WriteLine(line);
        }

        /// <summary>The live scene objects, in creation order.</summary>
        public static IEnumerable<GameObject> Objects { get { return objects.Where(g => g); } }

        /// <summary>Empties the scene, the clock, the input and the service stand-ins; PlayerPrefs are read again.</summary>
        public static void Reset()
        {
            objects.Clear();
            components.Clear();
            invokes.Clear();
            destroys.Clear();
            Time.timeScale = 1f;
            Time.time = 0f;
            Input.Reset();
            PlayerPrefs.Reload();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Application.isQuitRequested = false;
            ServiceStandIns.Reset();
        }

        /// <summary>One fixed step of 0.02 s: Awake and Start, FixedUpdate and physics, Update, due Invoke calls, pending destroys.</summary>
        public static void Frame()
        {
            StartNew();
            if (Time.timeScale > 0f)
            {
                foreach (MonoBehaviour b in Live()) Send(b, "FixedUpdate");
                foreach (Rigidbody2D body in components.OfType<Rigidbody2D>().Where(c => c && c.gameObject.activeInHierarchy).ToArray())
                    body.Step(Time.deltaTime);
            }
            foreach (MonoBehaviour b in Live()) Send(b, "Update");
            Time.time += Time.deltaTime;
            RunInvokes();
            RunDestroys();
            Input.EndFrame();
        }

        /// <summary>Awake for each new component of an active object, then Start before a behaviour's first update.</summary>
        static void StartNew()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().Where(c => c && !c.awoken && c.gameObject.activeInHierarchy).ToArray())
                {
                    any = true;
                    Awake(b);
                }
                foreach (MonoBehaviour b in Live().Where(c => !c.started))
                {
                    any = true;
                    b.started = true;
                    Send(b, "Start");
                }
            }
        }

        static void Awake(MonoBehaviour b)
        {
            b.awoken = true;
            Send(b, "Awake");
        }

        static MonoBehaviour[] Live()
        {
            return components.OfType<MonoBehaviour>().Where(c => c && c.enabled && c.awoken && c.gameObject.activeInHierarchy).ToArray();
        }

        static MethodInfo Find(Type type, string name, int parameters)
        {
            string key = type.FullName + "." + name + "/" + parameters;
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = type; m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == parameters);
                methods[key] = m;
            }
            return m;
        }

        /// <summary>Calls the message if the script has it; an exception is logged and the loop goes on, as in Unity.</summary>
        static bool Send(Component target, string message, bool withArgument = false, object argument = null)
        {
            MethodInfo m = Find(target.GetType(), message, withArgument ? 1 : 0);
            if (m == null || !target) return false;
            try
            {
                m.Invoke(target, withArgument ? new[] { argument } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
        {
            invokes.Add(new Invocation { target = target, method = method, due = Time.time + delay, repeat = repeat });
        }

        /// <summary>Each due call fires once a frame, even while timeScale is 0.</summary>
        static void RunInvokes()
        {
            foreach (Invocation i in invokes.Where(x => x.due <= Time.time + 1e-4f).OrderBy(x => x.due).ToArray())
            {
                if (!invokes.Contains(i)) continue;
                if (i.repeat >= 0f) i.due += i.repeat; else invokes.Remove(i);
                if (!i.target) { invokes.Remove(i); continue; }
                if (!Send(i.target, i.method)) Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> d in destroys.Where(x => x.Value <= Time.time + 1e-4f).ToArray())
            {
                destroys.Remove(d);
                if (!d.Key) continue;
                if (d.Key is GameObject g)
                {
                    foreach (GameObject part in g.SelfAndDescendants().ToArray())
                    {
                        part.destroyed = true;
                        foreach (Component c in part.components) Destroyed(c);
                    }
                    g.transform.parent = null;
                }
                else if (d.Key is Component c)
                    Destroyed(c);
                else
                    d.Key.destroyed = true;
            }
            objects.RemoveAll(o => o.destroyed);
            components.RemoveAll(c => c.destroyed);
        }

        /// <summary>OnDestroy for a behaviour that has woken, then the component is gone.</summary>
        static void Destroyed(Component c)
        {
            if (c is MonoBehaviour b && b.awoken) Send(b, "OnDestroy");
            c.destroyed = true;
        }

        /// <summary>Clones the object with its children and components, pointing their references inside it at the clones.</summary>
        internal static GameObject Clone(GameObject original, Vector3 position, Transform parent)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(original, map);
            root.name = original.name + "(Clone)";
            root.transform.parent = parent;
            root.transform.position = position;
            foreach (Component c in map.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object copy))
                            f.SetValue(c, copy);
            foreach (MonoBehaviour b in root.GetComponentsInChildren<MonoBehaviour>())
                if (b.gameObject.activeInHierarchy) Awake(b);
            return root;
        }

        static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            map[original] = copy;
            foreach (Component c in original.components)
            {
                Component cc = c.CloneComponent();
                if (cc is Transform t) copy.SetTransform(t);
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in original.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parent = copy.transform;
                childCopy.transform.localPosition = child.localPosition;
            }
            return copy;
        }

        /// <summary>A contact between two objects, as the physics engine would report it: each script gets
        /// OnTriggerEnter2D with the other's collider, or OnCollisionEnter2D where it has only that.</summary>
        public static void Contact(GameObject a, GameObject b)
        {
            Deliver(a, b);
            Deliver(b, a);
        }

        static void Deliver(GameObject to, GameObject other)
        {
            foreach (MonoBehaviour script in to.components.OfType<MonoBehaviour>().ToArray())
                if (!Send(script, "OnTriggerEnter2D", true, other.GetComponent<Collider2D>()))
                    Send(script, "OnCollisionEnter2D", true, new Collision2D { gameObject = other });
        }
    }
}
