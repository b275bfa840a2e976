// Stand-in for the Unity engine: a plain object model (objects, components, behaviours, the
// transform tree) and the host's frame loop, with only what the game's scripts and the example
// call. No physics, rendering, audio or real UI.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        // Clones a GameObject, or a component's GameObject and returns the clone's matching component.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject ?? (original as Component).gameObject;
            var clone = Clone(source, null);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            if (original is GameObject) return (T)(Object)clone;
            return (T)(Object)clone.components[source.components.IndexOf(original as Component)];
        }

        static GameObject Clone(GameObject source, Transform parent)
        {
            var clone = new GameObject(parent == null ? source.name + "(Clone)" : source.name) { tag = source.tag, activeSelf = source.activeSelf };
            clone.transform.parent = parent;
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            foreach (var c in source.components.Skip(1))
            {
                // MemberwiseClone copies fields shallowly, so references to objects inside the
                // original still point there after cloning; Unity's Instantiate remaps such
                // references to the clone's own objects.
                var copy = (Component)c.MemberwiseClone();
                copy.gameObject = clone;
                if (copy is MonoBehaviour b) b.started = false;
                clone.components.Add(copy);
            }
            foreach (var child in source.transform.children) Clone(child.gameObject, clone.transform);
            return clone;
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object o) => Engine.destroys.Add(o);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Here only the flag changes; Unity also sends OnEnable or OnDisable to the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        // Only objects active in the hierarchy are searched, this one included.
        public T[] GetComponentsInChildren<T>() =>
            !activeInHierarchy ? new T[0] : GetComponents<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        /// <summary>
        /// The delay becomes a whole number of frames at the fixed 0.02 s step, for example 10 s
        /// gives 500 frames after the current one, whereas Unity measures real time.
        /// </summary>
        public void Invoke(string methodName, float time) =>
            Engine.invokes.Add((this, methodName, Engine.frameCount + (int)Math.Round(time / Time.deltaTime)));

        internal void Send(string message) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        internal Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;

        // Keeps the world position and rotation, as Unity does.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                var p = position;
                var r = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 right => rotation * new Vector3(1, 0, 0);

        public Vector3 forward => rotation * new Vector3(0, 0, 1);

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);

        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));

        public IEnumerator GetEnumerator() => children.GetEnumerator();

        // Direct children only, inactive ones too.
        public Transform Find(string n) => children.Find(c => c.name == n);
    }

    /// <summary>The host's side of the stand-in, for the example and the tests: not Unity's.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroys = new List<Object>();
        internal static readonly List<(MonoBehaviour target, string method, int frame)> invokes = new List<(MonoBehaviour, string, int)>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static string pendingScene;
        internal static int frameCount;

        public static IEnumerable<GameObject> roots => objects.Where(o => o.transform.parent == null);

        public static IReadOnlyDictionary<string, object> prefs => PlayerPrefs.values;

        public static string clipboard => GUIUtility.systemCopyBuffer;

        public static void SetAxis(string name, float value) => axes[name] = value;

        // A path such as "Canvas/Levels/Page1", inactive objects included.
        public static GameObject Find(string path)
        {
            var names = path.Split('/');
            var t = roots.FirstOrDefault(o => o.name == names[0])?.transform;
            foreach (var n in names.Skip(1)) t = t?.Find(n);
            return t?.gameObject;
        }

        // One frame: Start, Update, OnGUI, due Invokes, async loading, then Destroys and a scene load.
        public static void Frame()
        {
            frameCount++;
            var live = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (var b in live.Where(b => !b.started)) { b.started = true; b.Send("Start"); }
            foreach (var b in live) b.Send("Update");
            foreach (var b in live) b.Send("OnGUI");
            foreach (var i in invokes.Where(i => i.frame <= frameCount).ToList())
            {
                invokes.Remove(i);
                if (i.target) i.target.Send(i.method);
            }
            foreach (var op in loads.ToList())
            {
                // An async load gains a fixed quarter per frame and completes during the fourth
                // frame, whereas Unity's progress follows the real loading.
                op.progress = Math.Min(1, op.progress + 0.25f);
                if (op.progress >= 1) { loads.Remove(op); pendingScene = op.scene; }
            }
            foreach (var o in destroys.ToList()) Remove(o);
            destroys.Clear();
            if (pendingScene != null) SceneManagement.SceneManager.LoadScene(pendingScene);
        }

        internal static void Remove(Object o)
        {
            o.destroyed = true;
            if (o is Component c && !(o is Transform)) c.gameObject.components.Remove(c);
            if (!(o is GameObject g)) return;
            foreach (var c2 in g.components) c2.destroyed = true;
            foreach (var child in g.transform.children.ToList()) Remove(child.gameObject);
            g.transform.parent = null;
            objects.Remove(g);
        }
    }
}
