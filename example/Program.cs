// Builds one scene with each of the 13 components and plays it a frame (0.02 s) per input line:
// an empty line, "key NAME", "type TEXT", "click LABEL" or "wait SECONDS".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

static class Program
{
    /// <summary>
    /// Every input line advances the clock by this step, so "wait 1" runs Math.Round(1 / 0.02) = 50
    /// frames.
    /// </summary>
    const float FrameTime = 0.02f;

    static GameObject Make(string name, Vector3 position)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        return go;
    }

    /// <summary>
    /// Each point gets the name plus its index, such as TubePoint0 to TubePoint3 for four
    /// positions. Make registers every one in Engine.Objects, so they all appear in the final dump.
    /// </summary>
    static List<Transform> Points(string name, params Vector3[] positions) =>
        positions.Select((p, i) => Make(name + i, p).transform).ToList();

    static void Main()
    {
        // Reset has to run before anything is built. It destroys any objects left in
        // Engine.Objects, clears input, timers and coroutines, zeroes the clock and reloads player
        // prefs from Engine.PrefsPath.
        Engine.Reset();

        var floating = Make("Floating", new Vector3(0, 0, 0)).AddComponent<ByonacyFloating>();
        floating.frequency = 0.5f;
        Make("PulseScaler", new Vector3(3, 0, 0)).AddComponent<PulseScaler>().frequency = 0.3f;
        Make("PulseUpDownAndRotate", new Vector3(6, 0, 0)).AddComponent<PulseUpDownAndRotate>().speed = 0.5f;
        var ring = Make("Ring", new Vector3(9, 0, 0)).AddComponent<Ring3side>();
        ring.speedY = 1f;
        var colour = Make("ColourCube", new Vector3(12, 0, 0)).AddComponent<ColorRandomizer>();
        colour.changeTime = 1f;
        colour.waitTime = 0.5f;
        Make("Temporary", new Vector3(15, 0, 0)).AddComponent<DestroyAfterTime>().LifeTime = 2f;
        var unhide = Make("Unhider", new Vector3(18, 0, 0)).AddComponent<UnhideAfterTime>();
        unhide.timeToUnhide = 1f;
        unhide.targetObject = Make("Hidden", new Vector3(18, 1, 0));

        var spawner = Make("Spawner", new Vector3(0, 0, 30)).AddComponent<HexagonAreaSpawner>();
        spawner.radius = 1f;
        spawner.hexagonCount = 1;
        spawner.weightedPrefabs = new[]
        {
            new WeightedPrefab { prefab = Make("Rock", new Vector3(0, -10, 0)), weight = 3f },
            new WeightedPrefab { prefab = Make("Bush", new Vector3(0, -10, 0)), weight = 1f },
        };
        spawner.spawnNow = true;

        // The tubes are filled in before they are enabled, as a scene loads them.
        var tubeObject = Make("Tube6", new Vector3(30, 0, 0));
        tubeObject.SetActive(false);
        var tube = tubeObject.AddComponent<Tube6>();
        tube.useBezierCurve = true;
        tube.bezierSubdivisions = 4;
        tube.centerPrefab = Make("Marker", new Vector3(0, -10, 0));
        tube.pathPoints = Points("TubePoint", new Vector3(30, 0, 0), new Vector3(32, 1, 0), new Vector3(34, 0, 2), new Vector3(36, 0, 4));
        tubeObject.SetActive(true);

        var pathObject = Make("TubePath", new Vector3(40, 0, 0));
        pathObject.SetActive(false);
        pathObject.AddComponent<TubePathMeshGenerator>().pathPoints =
            Points("PathPoint", new Vector3(40, 0, 0), new Vector3(42, 0, 0), new Vector3(42, 0, 2));
        pathObject.SetActive(true);

        var camera = Make("Camera", new Vector3(0, 2, -5)).AddComponent<SmartPlayerCameraFollow>();
        camera.player = floating.transform;
        // Bit 0 must be set, because the stub's SphereCast returns no hit for a mask without it
        // and every object is on layer 0.
        camera.collisionMask = 1;

        var windows = Make("Windows", Vector3.zero);
        windows.AddComponent<LicenseWindow>();
        windows.AddComponent<TermsOfServiceWindow>();

        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // word is the text before the first space, and rest is everything after that one
            // space. "type hello world" gives "type" and "hello world", while a bare "key" or an
            // empty line gives an empty rest.
            string word = line.Split(' ')[0], rest = line.Length > word.Length ? line.Substring(word.Length + 1) : "";
            Console.WriteLine("> " + line);
            // Every command runs one frame except wait, which runs seconds / FrameTime frames,
            // rounded half to even and at least one. "wait 0.1" gives 5 frames, and "wait 0.01"
            // gives 0.5, which rounds to 0 and is raised to 1.
            int frames = 1;
            // Enum.Parse throws for a name outside KeyCode, which holds only A, D, Space and F8.
            if (word == "key") Engine.Press(Enum.Parse<KeyCode>(rest));
            else if (word == "type") Engine.Type(rest);
            else if (word == "click") Engine.Click(rest);
            else if (word == "wait") frames = Math.Max(1, (int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) / FrameTime));
            // The loop stops early once a component calls Application.Quit, even in the middle of
            // a wait.
            for (int i = 0; i < frames && !Engine.QuitRequested; i++) Engine.Frame(FrameTime);
            // Screen holds only what the second OnGUI pass of the last frame drew, because
            // Engine.Frame clears it between its two passes.
            foreach (var shown in Engine.Screen) Console.WriteLine("  " + shown);
        }
        if (Engine.QuitRequested) Console.WriteLine("Application.Quit");

        // After input ends, every object still registered is printed, including the prefab
        // templates placed at y -10 and any clones made from them.
        foreach (var go in Engine.Objects)
        {
            var t = go.transform;
            string state = $"{go.name}: active {go.activeSelf}, position {t.position}, rotation {t.rotation}, scale {t.localScale}";
            var renderer = go.GetComponent<MeshRenderer>();
            // Reading material makes the renderer's own copy on first use, so the printed colour
            // is that copy's.
            if (renderer != null) state += $", colour {renderer.material.color}";
            var mesh = go.GetComponent<MeshFilter>()?.sharedMesh;
            if (mesh != null) state += $", mesh {mesh.vertexCount} vertices {mesh.triangles.Length / 3} triangles";
            var children = t.Cast<Transform>().Select(c => c.gameObject.name).ToList();
            if (children.Count > 0) state += $", children {string.Join(" ", children)}";
            Console.WriteLine(state);
        }
        // Gizmos are cleared at the start of each frame, so these counts come from the last frame
        // run. With no input lines, no frame runs and both counts are zero.
        Console.WriteLine($"gizmos: {Engine.Gizmos.Count(g => g.shape == "line")} lines, {Engine.Gizmos.Count(g => g.shape == "sphere")} spheres");
    }
}
