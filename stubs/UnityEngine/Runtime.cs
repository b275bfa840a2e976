// Stand-in for the Unity engine: time, input, logging, saved prefs, scene loading and the plain
// components that the scripts use, with no physics, rendering or audio behind them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// A fixed step, so every frame counts as 0.02 s; Unity reports the time the last frame
        /// really took.
        /// </summary>
        public static float deltaTime => 0.02f;
    }

    public static class Input
    {
        /// <summary>
        /// Returns the value last set with Engine.SetAxis, unchanged and with no smoothing, unlike
        /// Unity, where keyboard axes ease toward their target.
        /// </summary>
        public static float GetAxis(string axisName) => Engine.axes.TryGetValue(axisName, out var v) ? v : 0;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>
        /// NextDouble never returns 1, whereas Unity's Random.value can return 1.
        /// </summary>
        public static float value => (float)random.NextDouble();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;

        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;

        public static void SetInt(string key, int value) => values[key] = value;

        public static void SetString(string key, string value) => values[key] = value;

        public static bool HasKey(string key) => values.ContainsKey(key);

        public static void DeleteAll() => values.Clear();
    }

    public static class Application
    {
        // Loads at the end of the frame.
        public static void LoadLevel(string name) => Engine.pendingScene = name;

        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation { scene = name };
            Engine.loads.Add(op);
            return op;
        }

        public static void OpenURL(string url) => Debug.Log("OpenURL " + url + " (no handler here)");
    }

    public class AsyncOperation
    {
        internal string scene;

        public float progress { get; internal set; }
    }

    public class GUIUtility
    {
        internal static string systemCopyBuffer { get; set; } = "";
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }

    public class Material
    {
        public Color color = Color.white;

        public override string ToString() => color.ToString();
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class Light : Component
    {
        public Color color = Color.white;
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionY = 4
    }

    public class Rigidbody : Component
    {
        public bool useGravity;
        public RigidbodyConstraints constraints;
    }

    public class Collider : Component
    {
    }

    public class Collision
    {
        public Collider collider;
    }

    public class ParticleSystem : Component
    {
        public int particleCount;

        public void Emit(int count) => particleCount += count;
    }
}
