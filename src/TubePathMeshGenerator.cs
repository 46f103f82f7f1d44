/*
 * Builds a tube mesh along a chain of Transforms by placing a ring of vertices around each point,
 * turned toward the next point, and joining consecutive rings with quads. With regenerateOnUpdate
 * set, the mesh is rebuilt on enable and every frame, in edit mode as well as play mode, so moving
 * the points reshapes the tube live. One Mesh instance is reused and assigned as the filter's
 * shared mesh, and gizmos draw the path as green lines.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
[ExecuteAlways]
public class TubePathMeshGenerator : MonoBehaviour
{
    [Header("Tube Settings")]
    public float radius = 0.5f;
    public int radialSegments = 8;   // Around the tube
    public int lengthSegments = 8;   // Along the tube

    [Header("Path Settings")]
    public List<Transform> pathPoints = new List<Transform>();

    [Header("Live Update")]
    public bool regenerateOnUpdate = true;

    private MeshFilter meshFilter;
    private Mesh mesh;

    void OnEnable()
    {
        meshFilter = GetComponent<MeshFilter>();
        if (regenerateOnUpdate)
            GenerateMesh();
    }

    void Update()
    {
        if (regenerateOnUpdate)
            GenerateMesh();
    }

    public void GenerateMesh()
    {
        if (pathPoints.Count < 2)
        {
            Debug.LogWarning("Add at least 2 points to generate a tube.");
            return;
        }

        // A missing point skips the rebuild without a warning, leaving the previous mesh in place.
        if (pathPoints.Exists(point => point == null)) return;

        List<Vector3> vertices = new List<Vector3>();
        List<Vector2> uvs = new List<Vector2>();
        List<int> triangles = new List<int>();

        int totalSegments = pathPoints.Count - 1;

        for (int i = 0; i < pathPoints.Count; i++)
        {
            Vector3 pos = pathPoints[i].position;
            Quaternion rot;

            // The last point has no successor, so it takes its direction from its predecessor.
            if (i == pathPoints.Count - 1)
            {
                rot = Quaternion.LookRotation(pathPoints[i].position - pathPoints[i - 1].position);
            }
            else
            {
                rot = Quaternion.LookRotation(pathPoints[i + 1].position - pathPoints[i].position);
            }

            for (int j = 0; j <= radialSegments; j++) // One more vertex closes the ring at u = 1
            {
                float angle = 2 * Mathf.PI * j / radialSegments;
                // The ring lies in the rotation's local XY plane, across the path direction, and
                // each vertex is converted to this object's local space because the mesh is drawn
                // under its transform.
                Vector3 circleOffset = new Vector3(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius, 0);
                Vector3 point = pos + rot * circleOffset;

                vertices.Add(transform.InverseTransformPoint(point));
                uvs.Add(new Vector2((float)j / radialSegments, (float)i / totalSegments));
            }
        }

        // Each ring holds radialSegments + 1 vertices; with 8 segments, ring 2 starts at index 18.
        int stride = radialSegments + 1;

        for (int segment = 0; segment < pathPoints.Count - 1; segment++)
        {
            for (int j = 0; j < radialSegments; j++)
            {
                // Indices of the quad between rings segment and segment + 1 at columns j and j +
                // 1; with stride 9, segment 1 and j 3 give 12, 21, 13 and 22.
                int current = segment * stride + j;
                int next = (segment + 1) * stride + j;
                int jNext = j + 1;

                int currentNextJ = segment * stride + jNext;
                int nextNextJ = (segment + 1) * stride + jNext;

                // Create two triangles for this quad
                triangles.Add(current);
                triangles.Add(nextNextJ);
                triangles.Add(next);

                triangles.Add(current);
                triangles.Add(currentNextJ);
                triangles.Add(nextNextJ);
            }
        }

        if (mesh == null) mesh = new Mesh();
        mesh.Clear();
        mesh.name = "TubeMesh";
        mesh.SetVertices(vertices);
        mesh.SetUVs(0, uvs);
        mesh.SetTriangles(triangles, 0);
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();

        meshFilter.sharedMesh = mesh;
    }

    private void OnDrawGizmos()
    {
        if (pathPoints == null || pathPoints.Count < 2)
            return;

        Gizmos.color = Color.green;
        for (int i = 0; i < pathPoints.Count - 1; i++)
        {
            if (pathPoints[i] && pathPoints[i + 1])
                Gizmos.DrawLine(pathPoints[i].position, pathPoints[i + 1].position);
        }
    }

}
