/*
 * Tests the hexagon spawner and the two tube builders by running them on the engine stub and
 * checking what they leave behind: spawned children with their names and positions, gizmo
 * outlines, and the vertices, triangles and texture coordinates of the built meshes. xUnit makes a
 * fresh instance for each test, so the constructor's Scene.Reset runs before every test. Tubes are
 * built inactive, their fields filled, then activated, so the stub's SetActive runs OnEnable with
 * the fields already set. Some tests then step frames with Engine.Frame(0.02f) to check that a
 * rebuild destroys the old children and refills the same Mesh objects.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BuilderTests
{
    public BuilderTests() => Scene.Reset();

    /// <summary>
    /// Only direct children are listed, read through the Transform enumerator.
    /// </summary>
    static List<GameObject> Children(Component c) => c.transform.Cast<Transform>().Select(t => t.gameObject).ToList();

    /// <summary>
    /// The weight-0 prefab named Never is expected never to appear. One 0.02 s frame lets the
    /// spawner act on spawnNow.
    /// </summary>
    static HexagonAreaSpawner Spawner(int rings)
    {
        var spawner = Scene.Add<HexagonAreaSpawner>(new Vector3(10, 0, 0));
        spawner.radius = 1;
        spawner.hexagonCount = rings;
        spawner.weightedPrefabs = new[]
        {
            new WeightedPrefab { prefab = new GameObject("Rock") },
            new WeightedPrefab { prefab = new GameObject("Never"), weight = 0 },
        };
        spawner.spawnNow = true;
        Engine.Frame(0.02f);
        return spawner;
    }

    [Fact]
    public void SpawnerFillsTheHexagonWithWeightedPrefabsAndReplacesThemOnRespawn()
    {
        var spawner = Spawner(2);
        var first = Children(spawner);
        // Two rings around a centre cell give 1 + 6 + 12 = 19 cells.
        Assert.Equal(19, first.Count);
        foreach (var child in first)
        {
            var qr = child.name.Split('_');
            Assert.Equal("Rock", qr[0]);
            int q = int.Parse(qr[1]), r = int.Parse(qr[2]);
            // Each child's name is taken as Rock_q_r in axial coordinates, and with radius 1 it
            // must sit at x = 10 + √3(q + r/2), z = 1.5r. For example, q = 1, r = -1 gives x ≈
            // 10.866 and z = -1.5.
            Scene.Near(new Vector3(10 + Mathf.Sqrt(3) * (q + r / 2f), 0, 1.5f * r), child.transform.position);
        }

        spawner.spawnNow = true;
        Engine.Frame(0.02f);
        Assert.Equal(19, Children(spawner).Count);
        // The stub defers Destroy to the end of the frame, so the old children compare equal to
        // null only after Engine.Frame returns.
        Assert.All(first, old => Assert.True(old == null));
    }

    [Fact]
    public void NeighbouringGizmoOutlinesShareTheirEdges()
    {
        Spawner(1);
        // One ring gives 7 hexagons, and 7 × 6 sides = 42 yellow lines.
        Assert.Equal(42, Engine.Gizmos.Count(g => g.shape == "line" && g.color.Equals(Color.yellow)));
        // Sorting the two end strings groups an edge drawn in opposite directions under one key.
        // The two-decimal ToString also lets tiny float differences match.
        var edges = Engine.Gizmos.GroupBy(g => string.Join(" ", new[] { g.from.ToString(), g.to.ToString() }.OrderBy(s => s)));
        // The centre shares 6 edges with the ring, and each ring cell shares one edge with its
        // ring neighbour, giving 6 + 6 = 12 edges drawn twice.
        Assert.Equal(12, edges.Count(e => e.Count() == 2));
    }

    static Tube6 Tube(bool bezier, bool closed, params Vector3[] points)
    {
        var go = new GameObject("tube");
        go.SetActive(false);
        var tube = go.AddComponent<Tube6>();
        tube.useBezierCurve = bezier;
        tube.closeLoop = closed;
        // The object initializer sets the position on each new object's own transform.
        tube.pathPoints = points.Select(p => new GameObject("point") { transform = { position = p } }.transform).ToList();
        go.SetActive(true);
        return tube;
    }

    [Fact]
    public void AnOpenBezierTubeOnALineStaysBetweenItsEndsWithItsLastRingAcrossThePath()
    {
        var tube = Tube(true, false, Vector3.zero, new Vector3(1, 0, 0), new Vector3(2, 0, 0));
        var vertices = tube.GetComponent<MeshFilter>().sharedMesh.vertices;
        Assert.All(vertices, v => Assert.InRange(v.x, -1e-4f, 2 + 1e-4f));
        // The test takes a ring as 9 vertices. All of the last ring at x = 2 means the end ring
        // lies across the path at its end.
        Assert.All(vertices.Skip(vertices.Length - 9), v => Assert.Equal(2, v.x, 1e-4f));
    }

    [Fact]
    public void AClosedTubesEndRingsCoincide()
    {
        foreach (bool bezier in new[] { false, true })
        {
            var tube = Tube(bezier, true, Vector3.zero, new Vector3(2, 0, 0), new Vector3(1, 0, 2));
            var vertices = tube.GetComponent<MeshFilter>().sharedMesh.vertices;
            // Checked for both straight and curved tubes: the first ring's nine vertices must
            // match the last ring's one for one.
            for (int i = 0; i < 9; i++) Scene.Near(vertices[i], vertices[vertices.Length - 9 + i]);
        }
    }

    [Fact]
    public void TextureCoordinatesReachOne()
    {
        // The segments have lengths 1 and 2, so the spacing is uneven.
        var tube = Tube(false, false, Vector3.zero, new Vector3(0, 0, 1), new Vector3(0, 0, 3));
        var go = new GameObject("path");
        go.SetActive(false);
        var generator = go.AddComponent<TubePathMeshGenerator>();
        // The generator receives the tube's own list object, not a copy.
        generator.pathPoints = tube.pathPoints;
        go.SetActive(true);
        foreach (var mesh in new[] { tube.GetComponent<MeshFilter>().sharedMesh, generator.GetComponent<MeshFilter>().sharedMesh })
        {
            Assert.Equal(1, mesh.uv.Max(uv => uv.x), 1e-5f);
            Assert.Equal(1, mesh.uv.Max(uv => uv.y), 1e-5f);
        }
    }

    [Fact]
    public void ARebuildReplacesTheTubesDecorationsAndRefillsItsOwnMeshes()
    {
        var tube = Tube(false, false, Vector3.zero, new Vector3(0, 0, 2), new Vector3(0, 0, 4));
        tube.centerPrefab = new GameObject("center");
        tube.floorPrefab = new GameObject("floor");
        // The prefabs are set after activation, so this frame's rebuild places the decorations: 3
        // points × (centre + floor) = 6 children.
        Engine.Frame(0.02f);
        var first = Children(tube);
        Assert.Equal(6, first.Count);
        var mesh = tube.GetComponent<MeshFilter>().sharedMesh;
        var collider = tube.GetComponent<MeshCollider>().sharedMesh;
        Engine.Frame(0.02f);
        var second = Children(tube);
        // The second frame must destroy all six earlier children while keeping the same Mesh
        // instances in both components.
        Assert.All(first, old => Assert.True(old == null));
        Assert.Same(mesh, tube.GetComponent<MeshFilter>().sharedMesh);
        Assert.Same(collider, tube.GetComponent<MeshCollider>().sharedMesh);
        foreach (var point in tube.pathPoints)
        {
            Assert.Contains(second, c => c.name == "center(Clone)" && Vector3.Distance(c.transform.position, point.position) < 1e-4f);
            // Each floor copy is expected half a unit below its point.
            Assert.Contains(second, c => c.name == "floor(Clone)" && Vector3.Distance(c.transform.position, point.position + Vector3.down * 0.5f) < 1e-4f);
        }
    }

    [Fact]
    public void ThePathTubeFacesOutwardAndRefillsItsOwnMesh()
    {
        var go = new GameObject("path");
        go.SetActive(false);
        var generator = go.AddComponent<TubePathMeshGenerator>();
        generator.pathPoints = new[] { Vector3.zero, new Vector3(0, 0, 2) }.Select(p => new GameObject("point") { transform = { position = p } }.transform).ToList();
        go.SetActive(true);
        var mesh = generator.GetComponent<MeshFilter>().sharedMesh;
        var v = mesh.vertices;
        for (int i = 0; i < mesh.triangles.Length; i += 3)
        {
            Vector3 a = v[mesh.triangles[i]], u = v[mesh.triangles[i + 1]] - a, w = v[mesh.triangles[i + 2]] - a;
            // Unity's normal is Cross(u, w); the path runs along z, so outward is away from the z axis.
            Assert.True((u.y * w.z - u.z * w.y) * a.x + (u.z * w.x - u.x * w.z) * a.y > 0);
        }
        // After a frame, the generator must still hold the same mesh object.
        Engine.Frame(0.02f);
        Assert.Same(mesh, generator.GetComponent<MeshFilter>().sharedMesh);
    }

    [Fact]
    public void TheColliderHoldsTheTubesTriangles()
    {
        var tube = Tube(true, false, Vector3.zero, new Vector3(2, 1, 0), new Vector3(4, 0, 0));
        var mesh = tube.GetComponent<MeshFilter>().sharedMesh;
        var collider = tube.GetComponent<MeshCollider>().sharedMesh;
        // Assert.Equal compares arrays element by element, so the collider needs equal vertex and
        // index data, not the same arrays.
        Assert.Equal(mesh.vertices, collider.vertices);
        Assert.Equal(mesh.triangles, collider.triangles);
    }
}
