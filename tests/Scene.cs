/*
 * Helpers shared by the test classes. Reset clears the prefs file and the engine, Add builds a
 * positioned object holding one component, Play steps fixed 0.02 s frames, and Near compares
 * vectors.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Scene
{
    public static void Reset()
    {
        Engine.PrefsPath = Path.Combine(Path.GetTempPath(), "unity-stand-in-test-prefs.txt");
        File.Delete(Engine.PrefsPath);
        Engine.Reset();
    }

    public static void Play(float seconds)
    {
        // The frame count is rounded, so 0.3 s gives 15 frames and 0.9 s gives 45.
        for (int i = 0; i < Math.Round(seconds / 0.02f); i++) Engine.Frame(0.02f);
    }

    public static T Add<T>(Vector3 position) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.transform.position = position;
        return go.AddComponent<T>();
    }

    public static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f) =>
        Assert.True(Vector3.Distance(expected, actual) < tolerance, $"expected {expected}, got {actual}");
}
