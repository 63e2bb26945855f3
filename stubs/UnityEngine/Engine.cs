// Stand-in for the Unity engine (not Unity's code): the frame loop that the host drives, coroutines,
// time, application, input, player prefs and the log, written from what the scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>The host's side of the engine: one call runs one frame.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();

        static List<MonoBehaviour> Behaviours() =>
            objects.ToList().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();

        /// <summary>
        /// Time moves by the given delta whatever real time passed, so three seconds of engine time
        /// take 90 calls at the default 1/30; Unity measures each frame's elapsed time instead.
        /// </summary>
        public static void RunFrame(float deltaTime = 1f / 30)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.timeSinceLevelLoad += deltaTime;

            var behaviours = Behaviours();
            foreach (var b in behaviours.Where(b => !b.started && b.isActiveAndEnabled))
            {
                b.started = true;
                b.Send("Start");
            }
            foreach (var b in behaviours.Where(b => b.started && b.isActiveAndEnabled))
                b.Send("Update");
            ResumeCoroutines(false);

            GL.drawnVertices.Clear();
            Graphics.drawn.Clear();
            var cameras = objects.SelectMany(go => go.components.OfType<Camera>()).Where(c => c.isActiveAndEnabled).ToList();
            foreach (var r in objects.SelectMany(go => go.components.OfType<Renderer>()).ToList())
            {
                // Visibility here depends only on the object being active and some enabled
                // camera's culling mask holding its layer, with no frustum or bounds test such as
                // Unity's renderer visibility has.
                bool visible = r.gameObject.activeInHierarchy && cameras.Any(c => (c.cullingMask & (1 << r.gameObject.layer)) != 0);
                if (visible == r.isVisible) continue;
                r.isVisible = visible;
                r.gameObject.SendMessage(visible ? "OnBecameVisible" : "OnBecameInvisible", null, SendMessageOptions.DontRequireReceiver);
            }
            foreach (var c in cameras)
                c.gameObject.SendMessage("OnPreCull", null, SendMessageOptions.DontRequireReceiver);
            foreach (var b in Behaviours().Where(b => b.isActiveAndEnabled))
                b.Send("OnRenderObject");
            ResumeCoroutines(true);

            if (Application.levelRequested >= 0)
            {
                // The requested scene is not written: loading it leaves only what DontDestroyOnLoad kept.
                foreach (var go in objects.Where(go => go.transform.parent == null && !go.keepOnLoad).ToList())
                    go.DestroyNow();
                Application.loadedLevel = Application.levelRequested;
                Application.levelRequested = -1;
                Time.timeSinceLevelLoad = 0;
            }
            foreach (var o in destroyQueue.ToList())
                o.DestroyNow();
            destroyQueue.Clear();
            Input.touches = new Touch[0];
            Input.keysDown.Clear();
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var b in Behaviours())
            {
                foreach (var c in b.routines.ToList())
                    if (!c.done && c.Due(endOfFrame))
                        c.Step();
                b.routines.RemoveAll(c => c.done);
            }
        }

        /// <summary>The app going to the background (true) or coming back (false).</summary>
        public static void Pause(bool paused)
        {
            foreach (var b in Behaviours().Where(b => b.isActiveAndEnabled))
                b.Send("OnApplicationPause", paused);
        }

        /// <summary>Destroys every object now, as unloading the scene does.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToList())
                go.DestroyNow();
            destroyQueue.Clear();
            Application.levelRequested = -1;
        }
    }

    public sealed class Coroutine
    {
        internal readonly IEnumerator routine;
        internal bool done;
        int resumeFrame;
        float resumeTime;
        bool atEndOfFrame;

        internal Coroutine(IEnumerator routine) { this.routine = routine; }

        internal bool Due(bool endOfFrame) =>
            endOfFrame ? atEndOfFrame : !atEndOfFrame && Time.frameCount >= resumeFrame && Time.time >= resumeTime;

        internal void Step()
        {
            try
            {
                done = !routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                done = true;
            }
            if (done) return;
            object y = routine.Current;
            // Only WaitForEndOfFrame and WaitForSeconds are told apart; any other yielded value,
            // including a nested IEnumerator or Coroutine, resumes on the next frame, whereas
            // Unity waits for a nested routine to finish.
            atEndOfFrame = y is WaitForEndOfFrame;
            resumeFrame = Time.frameCount + 1;
            resumeTime = y is WaitForSeconds w ? Time.time + w.seconds : 0;
        }
    }

    public sealed class WaitForEndOfFrame { }
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum RuntimePlatform { LinuxPlayer, Android }

    public static class Application
    {
        /// <summary>Android by default, the product's player; the host may set another.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static int targetFrameRate { get; set; }
        public static int loadedLevel { get; internal set; }
        /// <summary>What was asked of the host: the level to load (-1 for none) and whether to quit.</summary>
        public static int levelRequested { get; internal set; } = -1;
        public static bool quitRequested { get; set; }
        public static void LoadLevelAsync(int index) => levelRequested = index;
        public static void Quit() => quitRequested = true;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum KeyCode { Escape }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    /// <summary>Touches and keys that the host sets for the next frame.</summary>
    public static class Input
    {
        public static Touch[] touches { get; set; } = new Touch[0];
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live in memory for this process only, while Unity's PlayerPrefs are saved to disk
        /// and survive a restart.
        /// </summary>
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static void SetString(string key, string value) => values[key] = value;
        public static string GetString(string key, string defaultValue = "") =>
            values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) =>
            values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void DeleteAll() => values.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        /// <summary>Pauses the editor; a player ignores it.</summary>
        public static void Break() { }
    }

    public enum HideFlags { None, HideAndDontSave }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}
