// A stand-in for the Unity engine: the host that plays the scene frame by frame. No script calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Engine
    {
        public static List<GameObject> Objects { get; } = new List<GameObject>();
        public static List<string> Screen { get; } = new List<string>();
        public static List<(string shape, Color color, Vector3 from, Vector3 to, float radius)> Gizmos { get; } =
            new List<(string, Color, Vector3, Vector3, float)>();
        public static bool QuitRequested { get; internal set; }
        public static string PrefsPath = "playerprefs.txt";

        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static readonly HashSet<string> clicks = new HashSet<string>();
        internal static string typed;
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly List<(MonoBehaviour owner, string method, double at)> timers =
            new List<(MonoBehaviour, string, double)>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static double clock;
        static int frame;

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public double at;
            public int frame;
        }

        public static void Press(KeyCode key) => keys.Add(key);
        public static void Click(string label) => clicks.Add(label);
        public static void Type(string text) => typed = text;

        public static void Reset()
        {
            foreach (var go in Objects.ToList()) Object.DestroyImmediate(go);
            Screen.Clear();
            Gizmos.Clear();
            doomed.Clear();
            timers.Clear();
            routines.Clear();
            keys.Clear();
            clicks.Clear();
            typed = null;
            QuitRequested = false;
            clock = 0;
            Time.time = Time.deltaTime = Time.fixedTime = 0;
            PlayerPrefs.Load();
        }

        /// <summary>
        /// Unlike Unity, this loop calls no FixedUpdate and runs no physics step, and it sets
        /// Time.fixedTime equal to Time.time every frame.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            frame++;
            clock += deltaTime;
            Time.deltaTime = deltaTime;
            Time.time = Time.fixedTime = (float)clock;
            Gizmos.Clear();

            Each(b =>
            {
                if (!b.started) { b.started = true; Call(b, "Start"); }
                Call(b, "Update");
            });
            foreach (var t in timers.Where(t => t.at <= clock).ToList())
            {
                timers.Remove(t);
                if (Live(t.owner)) Call(t.owner, t.method);
            }
            foreach (var r in routines.Where(r => r.at <= clock && r.frame < frame).ToList())
            {
                // A coroutine whose object is inactive is kept and resumes when the object wakes.
                // In Unity, deactivating the object stops its coroutines.
                if (!r.owner) routines.Remove(r);
                else if (Live(r.owner)) Step(r);
            }
            Each(b => Call(b, "LateUpdate"));
            // OnGUI runs once for the frame's input event and once more to paint the screen.
            Each(b => Call(b, "OnGUI"));
            Screen.Clear();
            clicks.Clear();
            typed = null;
            Each(b => Call(b, "OnGUI"));
            Each(b => Call(b, "OnDrawGizmos"));
            foreach (var obj in doomed.ToList()) Object.DestroyImmediate(obj);

            doomed.Clear();
            keys.Clear();
        }

        // Runs a coroutine to its next yield: null resumes next frame, WaitForSeconds once they pass.
        internal static void Step(Routine r)
        {
            r.frame = frame;
            if (!r.routine.MoveNext()) { routines.Remove(r); return; }
            r.at = clock + (r.routine.Current is WaitForSeconds wait ? wait.seconds : 0);
            if (!routines.Contains(r)) routines.Add(r);
        }

        internal static object Call(MonoBehaviour target, string method)
        {
            var m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try { return m?.Invoke(target, null); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        /// <summary>
        /// Here a behaviour counts as live when it exists and its own object is active. Unity also
        /// requires the behaviour to be enabled and every parent to be active.
        /// </summary>
        static bool Live(MonoBehaviour b) => b && b.gameObject.activeSelf;

        static void Each(Action<MonoBehaviour> call)
        {
            foreach (var go in Objects.ToList())
                foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
                    if (Live(b)) call(b);
        }
    }
}
