// Stand-in for the Unity engine's core: objects, MonoBehaviour, the frame loop and the
// engine's static state. No engine runs here; Engine runs the frames that Unity would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        internal bool destroyed;
        public string name;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) {
            return ReferenceEquals(a, b) || (a is null || a.destroyed) && (b is null || b.destroyed);
        }
        public static bool operator !=(Object a, Object b) {
            return !(a == b);
        }
        public override bool Equals(object other) {
            return ReferenceEquals(this, other);
        }
        public override int GetHashCode() {
            return base.GetHashCode();
        }

        // No scenes are loaded here, so every object lives until Engine.reset.
        public static void DontDestroyOnLoad(Object target) { }
    }

    public class GameObject : Object {
        internal readonly List<MonoBehaviour> components = new List<MonoBehaviour>();

        public GameObject() {
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : MonoBehaviour, new() {
            T component = new T();
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : MonoBehaviour {
            return components.OfType<T>().FirstOrDefault();
        }

        public static GameObject Find(string name) {
            return Engine.objects.FirstOrDefault(o => o.name == name);
        }

        // What the Java side's UnitySendMessage does: calls the method by name with the value.
        public void SendMessage(string methodName, object value) {
            if (components.Count(c => Engine.send(c, methodName, value)) == 0) {
                Engine.log("SendMessage " + methodName + " has no receiver!");
            }
        }
    }

    public class MonoBehaviour : Object {
        internal bool started;
        readonly List<(string name, float due, float rate)> invokes = new List<(string, float, float)>();
        readonly List<IEnumerator> coroutines = new List<IEnumerator>();

        public void Invoke(string methodName, float time) {
            invokes.Add((methodName, Time.time + time, 0));
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate) {
            invokes.Add((methodName, Time.time + time, repeatRate));
        }

        public void StartCoroutine(IEnumerator routine) {
            if (step(routine)) { coroutines.Add(routine); }
        }

        internal void run_invokes() {
            foreach (var due in invokes.Where(i => i.due <= Time.time).ToList()) {
                invokes.Remove(due);
                if (due.rate > 0) { invokes.Add((due.name, due.due + due.rate, due.rate)); }
                if (!Engine.send(this, due.name)) {
                    Engine.log("Trying to Invoke method: " + GetType().Name + "." + due.name + " couldn't be called.");
                }
            }
        }

        internal void step_coroutines() {
            foreach (IEnumerator routine in coroutines.ToList()) {
                if (!step(routine)) { coroutines.Remove(routine); }
            }
        }

        static bool step(IEnumerator routine) {
            try {
                return routine.MoveNext();
            } catch (Exception e) {
                Engine.log(e);
                return false;
            }
        }
    }

    // The host's part: the example and the tests run the frames and the taps through it.
    public static class Engine {
        public const float frame_seconds = 1f / 16;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static (float x, float y)? tap;

        // One frame: Start on new components, Update, the Invokes that fell due, one step of
        // each coroutine, then OnGUI; then game time moves on by the frame times timeScale.
        public static void frame() {
            var behaviours = objects.SelectMany(o => o.components).ToList();
            foreach (var b in behaviours.Where(b => !b.started)) {
                b.started = true;
                send(b, "Start");
            }
            behaviours.ForEach(b => send(b, "Update"));
            behaviours.ForEach(b => b.run_invokes());
            behaviours.ForEach(b => b.step_coroutines());
            behaviours.ForEach(b => send(b, "OnGUI"));
            tap = null;
            Time.time += frame_seconds * Time.timeScale;
        }

        public static void run(float seconds) {
            for (float t = 0; t < seconds; t += frame_seconds) { frame(); }
        }

        // A tap at x, y (GUI coordinates, from the top left) in the next frame, which runs.
        public static void click(float x, float y) {
            tap = (x, y);
            frame();
        }

        // A fresh launch, for the tests.
        public static void reset() {
            foreach (GameObject o in objects) {
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            Time.time = 0;
            Time.timeScale = 1;
            Screen.width = 1920;
            Screen.height = 1080;
            AudioListener.volume = 1;
            PlayerPrefs.values.Clear();
            AndroidJavaObject.calls.Clear();
        }

        // Calls a method by name, private ones too; false when the class has none.
        internal static bool send(object target, string method, object value = null) {
            MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) { return false; }
            try {
                m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value });
            } catch (TargetInvocationException e) {
                log(e.InnerException);
            }
            return true;
        }

        internal static void log(object message) {
            Console.Error.WriteLine(message is Exception e ? e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace : message);
        }
    }

    public static class Time {
        public static float time { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Screen {
        public static int width = 1920;
        public static int height = 1080;
    }

    public static class PlayerPrefs {
        internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key, int default_value = 0) {
            return values.GetValueOrDefault(key, default_value);
        }

        public static void SetInt(string key, int value) {
            values[key] = value;
        }
    }

    public static class AudioListener {
        public static float volume = 1;
    }

    public static class Application {
        public static string streamingAssetsPath => System.IO.Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
    }
}
