// A stand-in for the Unity engine: time, input, IMGUI, prefs, physics and gizmos.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
    }

    public class GUIStyle { }

    public class GUISkin : Object
    {
        public GUIStyle label = new GUIStyle();
    }

    // Each window and control drawn is one line of the frame's screen.
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static GUISkin skin = new GUISkin();
        public static Color backgroundColor = Color.white;
        public static Color contentColor = Color.white;

        /// <summary>
        /// The rect comes back unchanged, so a window never moves here. In Unity, dragging can
        /// change the returned rect.
        /// </summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            Engine.Screen.Add("window: " + text);
            func(id);
            return clientRect;
        }
    }

    public static class GUILayout
    {
        /// <summary>
        /// These layout calls do nothing here, so no sizes or positions are computed as Unity's
        /// GUILayout would.
        /// </summary>
        public static void BeginVertical() { }
        public static void EndVertical() { }
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
        public static void Space(float pixels) { }

        public static void Label(string text, GUIStyle style = null) => Engine.Screen.Add("label: " + text);

        public static string TextField(string text)
        {
            text = Engine.typed ?? text;
            Engine.Screen.Add("field: " + text);
            return text;
        }

        public static bool Button(string text, GUIStyle style = null)
        {
            Engine.Screen.Add("button: " + text);
            return Engine.clicks.Contains(text);
        }

        public static bool Toggle(bool value, string text)
        {
            if (Engine.clicks.Contains(text)) value = !value;
            Engine.Screen.Add("toggle: [" + (value ? "x" : " ") + "] " + text);
            return value;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Unity reports the actual window size, but this stub always gives 1280 by 720.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    // Held in memory, read from and saved to the plain text file Engine.PrefsPath, a line a key.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static string GetString(string key) => values.TryGetValue(key, out var value) ? value : "";
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteKey(string key) => values.Remove(key);
        public static void Save() => File.WriteAllLines(Engine.PrefsPath, values.Select(p => p.Key + "=" + p.Value));

        internal static void Load() => values = !File.Exists(Engine.PrefsPath) ? new Dictionary<string, string>() :
            File.ReadLines(Engine.PrefsPath).Where(l => l.Contains('='))
                .ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1));
    }

    public static class Application
    {
        /// <summary>
        /// This is always true here, while Unity gives false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying => true;
        public static void Quit() => Engine.QuitRequested = true;
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public static class Physics
    {
        // Casts the sphere's centre line against every active MeshCollider's triangles; it does not
        // sweep the radius. Every object is on layer 0.
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float nearest = float.MaxValue;
            if ((layerMask & 1) == 0) return false;
            var d = direction.normalized;
            foreach (var go in Engine.Objects.Where(o => o.activeSelf))
            {
                var mesh = go.GetComponent<MeshCollider>()?.sharedMesh;
                if (mesh == null) continue;
                var v = mesh.vertices.Select(go.transform.TransformPoint).ToArray();
                for (int i = 0; i + 2 < mesh.triangles.Length; i += 3)
                {
                    float t = Hit(origin, d, v[mesh.triangles[i]], v[mesh.triangles[i + 1]], v[mesh.triangles[i + 2]]);
                    if (t >= 0 && t <= maxDistance && t < nearest) nearest = t;
                }
            }
            if (nearest == float.MaxValue) return false;
            hitInfo.point = origin + d * nearest;
            return true;
        }

        // Möller–Trumbore: the distance along d to triangle abc, or -1 for a miss.
        static float Hit(Vector3 o, Vector3 d, Vector3 a, Vector3 b, Vector3 c)
        {
            N.Vector3 e1 = (b - a).Numeric, e2 = (c - a).Numeric, s = (o - a).Numeric;
            var p = N.Vector3.Cross(d.Numeric, e2);
            float det = N.Vector3.Dot(e1, p);
            if (MathF.Abs(det) < 1e-8f) return -1;
            float u = N.Vector3.Dot(s, p) / det;
            var q = N.Vector3.Cross(s, e1);
            float w = N.Vector3.Dot(d.Numeric, q) / det;
            if (u < 0 || w < 0 || u + w > 1) return -1;
            return N.Vector3.Dot(e2, q) / det;
        }
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawLine(Vector3 from, Vector3 to) => Engine.Gizmos.Add(("line", color, from, to, 0f));
        public static void DrawSphere(Vector3 center, float radius) => Engine.Gizmos.Add(("sphere", color, center, center, radius));
    }
}
