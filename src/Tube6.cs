/*
 * Builds a tube mesh around a path through the listed transforms, and runs both in the editor and
 * in play mode. The path is either the raw transform positions or cubic Bezier segments through
 * them. OnEnable finds or adds the components, applies a material, then calls GenerateMesh; Update
 * calls GenerateMesh again while regenerateOnUpdate is set. GenerateMesh validates the settings,
 * destroys earlier spawned prefabs and samples the path, which also fills the control-point lists
 * that the gizmos draw. It then lays a ring of vertices at each sample, gives the mesh to the
 * filter and a copy to the collider, and spawns prefabs at each path point. tubeMesh and
 * colliderMesh are created once and refilled on every rebuild.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Because of ExecuteAlways, OnEnable and Update also run in edit mode, which is why ClearSpawned
/// uses DestroyImmediate when the application is not playing.
/// </summary>
[ExecuteAlways]
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider))]
public class Tube6 : MonoBehaviour
{
    [Header("Tube Settings")]
    [Range(0.1f, 10f)] public float radius = 0.5f;
    [Range(3, 32)] public int radialSegments = 8;
    public bool closeLoop = false;
    
    [Header("Path Settings")]
    public List<Transform> pathPoints = new List<Transform>();
    public bool smoothPath = true;
    [Range(1, 20)] public int bezierSubdivisions = 10;
    public bool regenerateOnUpdate = true;
    
    [Header("Bezier Settings")]
    public bool useBezierCurve;
    [Range(0f, 1f)] public float tension = 0.5f;
    public bool showControlPoints = true;
    
    [Header("Material Settings")]
    public Material customMaterial;
    
    [Header("Texture Settings")]
    public float textureTiling = 1f;
    public bool worldSpaceUV = true;
    public Color defaultColor = Color.white;
    
    [Header("Spawners")]
    public GameObject centerPrefab;
    public GameObject borderPrefab;
    public GameObject floorPrefab;
    public GameObject ceilingPrefab;
    
    /// <summary>
    /// Holds the instances made by TrySpawnPrefab so that the next rebuild can destroy them.
    /// </summary>
    private List<GameObject> spawnedObjects = new List<GameObject>();
    private MeshFilter meshFilter;
    private MeshCollider meshCollider;
    private MeshRenderer meshRenderer;
    private Mesh tubeMesh;
    private Mesh colliderMesh;
    private Material defaultMaterial;
    /// <summary>
    /// Gets one entry per Bezier segment from GenerateBezierPath and is read only by OnDrawGizmos;
    /// GetSampledPath empties it, so it stays empty in straight mode.
    /// </summary>
    private List<Vector3> controlPoints1 = new List<Vector3>();
    private List<Vector3> controlPoints2 = new List<Vector3>();

    void OnEnable()
    {
        ValidateComponents();
        // ApplyMaterial uses the meshRenderer that ValidateComponents just set. It runs only on
        // enable, so a new customMaterial or defaultColor shows after the next enable.
        ApplyMaterial();
        GenerateMesh();
    }

    void Update()
    {
        // Each rebuild also destroys and re-instantiates every spawned prefab.
        if (regenerateOnUpdate) GenerateMesh();
    }

    private void ValidateComponents()
    {
        meshFilter = GetComponent<MeshFilter>();
        meshCollider = GetComponent<MeshCollider>();
        meshRenderer = GetComponent<MeshRenderer>();
        
        if (meshFilter == null) meshFilter = gameObject.AddComponent<MeshFilter>();
        if (meshCollider == null) meshCollider = gameObject.AddComponent<MeshCollider>();
        if (meshRenderer == null) meshRenderer = gameObject.AddComponent<MeshRenderer>();
    }

    public void GenerateMesh()
    {
        // The count here includes null entries in pathPoints, so the sampled path can still have
        // fewer than two points, which the check after sampling catches.
        if(!ValidateParameters()) return;
        
        // This runs before the path-count and mesh checks, so a rebuild that stops early still
        // removes the old prefabs but leaves the old mesh assigned.
        ClearSpawned();
        var path = GetSampledPath();
        
        if(path.Count < 2) return;
        
        var generatedMesh = CreateTubeMesh(path);
        if(IsMeshValid(generatedMesh)) 
        {
            AssignMesh(generatedMesh);
            SpawnObjectsAlongPath(path);
        }
    }

    private bool ValidateParameters()
    {
        if(pathPoints.Count < 2) 
        {
            Debug.LogWarning("Need at least 2 path points");
            return false;
        }
        
        if(radius <= 0 || radialSegments < 3)
        {
            Debug.LogWarning("Invalid tube dimensions");
            return false;
        }
        
        return true;
    }

    private List<Vector3> GetSampledPath()
    {
        controlPoints1.Clear();
        controlPoints2.Clear();
        
        if(!useBezierCurve)
        {
            // A closed straight path ends with its first point again.
            var straightPath = pathPoints.Where(t => t != null).Select(t => t.position).ToList();
            // For points A, B, C this gives A, B, C, A. The count guard keeps a single point from
            // turning into two equal points.
            if(closeLoop && straightPath.Count > 1) straightPath.Add(straightPath[0]);
            return straightPath;
        }
        
        return GenerateBezierPath();
    }

    private List<Vector3> GenerateBezierPath()
    {
        var points = pathPoints.Where(t => t != null).Select(t => t.position).ToList();
        if(points.Count < 2) return points;

        var bezierPath = new List<Vector3>();
        // Four points give 3 segments when open and 4 when closed, the extra one running from the
        // last point back to the first.
        int segments = closeLoop ? points.Count : points.Count - 1;

        for(int i = 0; i < segments; i++)
        {
            // Neighbour indices wrap modulo the count on a closed loop. An open path's ends take
            // p0 = p1 and p3 = p2.
            Vector3 p0 = !closeLoop && i == 0 ? points[i] : points[(i - 1 + points.Count) % points.Count];
            Vector3 p1 = points[i];
            Vector3 p2 = points[(i + 1) % points.Count];
            Vector3 p3 = !closeLoop && i == segments - 1 ? p2 : points[(i + 2) % points.Count];

            // Tangents follow the neighbour-to-neighbour direction, scaled by tension. At tension
            // 0 both handles sit on p1 and p2, so the segment is a straight line.
            Vector3 controlPoint1 = p1 + (p2 - p0) * tension;
            Vector3 controlPoint2 = p2 - (p3 - p1) * tension;
            
            controlPoints1.Add(controlPoint1);
            controlPoints2.Add(controlPoint2);

            // The range s runs from 0 to bezierSubdivisions inclusive. A segment after the first
            // starts at its second sample, since its first one is the previous segment's end.
            for(int s = i == 0 ? 0 : 1; s <= bezierSubdivisions; s++)
            {
                // An open path with N points gives (N-1)*bezierSubdivisions+1 samples, for example
                // 21 for 3 points and 10 subdivisions. A closed path gives N*bezierSubdivisions+1
                // samples and ends on its first point.
                float t = s / (float)bezierSubdivisions;
                bezierPath.Add(CalculateBezierPoint(t, p1, controlPoint1, controlPoint2, p2));
            }
        }

        return bezierPath;
    }

    /// <summary>
    /// Cubic Bernstein form: t = 0 returns p0 and t = 1 returns p3. The caller passes the segment's
    /// endpoints as p0 and p3 and its handles as p1 and p2.
    /// </summary>
    private Vector3 CalculateBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
    {
        float oneMinusT = 1 - t;
        float tSquared = t * t;
        float oneMinusTSquared = oneMinusT * oneMinusT;
        float tCubed = tSquared * t;
        
        return oneMinusTSquared * oneMinusT * p0 +
               3 * oneMinusTSquared * t * p1 +
               3 * oneMinusT * tSquared * p2 +
               tCubed * p3;
    }
    private Mesh CreateTubeMesh(List<Vector3> path)
    {
        if(tubeMesh == null) tubeMesh = new Mesh { name = "TubeMesh" };
        tubeMesh.Clear();
        var vertices = new List<Vector3>();
        var uvs = new List<Vector2>();
        var triangles = new List<int>();
        
        float pathLength = CalculatePathLength(path);
        int pathCount = path.Count;
        
        // Each rotation depends only on neighbouring samples, so all of them are computed before
        // any ring is built.
        var rotations = new Quaternion[pathCount];
        for(int i = 0; i < pathCount; i++)
        {
            rotations[i] = GetPathRotation(i, path);
        }

        for(int row = 0; row < pathCount; row++)
        {
            // With segment lengths 1 and 3, worldSpaceUV gives v = 0, 0.25, 1 (times tiling),
            // following distance; otherwise v = 0, 0.5, 1, following the row index.
            // CalculatePathDistance sums from the start for each row.
            float v = worldSpaceUV ? 
                (CalculatePathDistance(path, row) / pathLength) * textureTiling :
                (row / (float)(pathCount - 1)) * textureTiling;

            // Each ring has one more vertex, at the first one's place with u = 1, for the seam.
            for(int col = 0; col <= radialSegments; col++)
            {
                // The ring lies in the local XY plane; LookRotation turns its Z axis to face along
                // the path.
                float angle = 2 * Mathf.PI * col / radialSegments;
                Vector3 localPos = new Vector3(
                    Mathf.Cos(angle) * radius,
                    Mathf.Sin(angle) * radius,
                    0
                );
                Vector3 worldPos = path[row] + rotations[row] * localPos;
                // The path is in world positions, so each vertex is converted into this object's
                // local space and the mesh follows the transform.
                vertices.Add(transform.InverseTransformPoint(worldPos));
                uvs.Add(new Vector2((float)col / radialSegments, v));
            }

            if(row > 0)
            {
                int stride = radialSegments + 1;
                for(int col = 0; col < radialSegments; col++)
                {
                    // Vertices are laid out row-major with radialSegments + 1 vertices per ring;
                    // the last column joins the seam vertex.
                    int a = (row - 1) * stride + col;
                    int b = row * stride + col;
                    int c = (row - 1) * stride + col + 1;
                    int d = row * stride + col + 1;

                    triangles.Add(a);
                    triangles.Add(b);
                    triangles.Add(d);

                    triangles.Add(a);
                    triangles.Add(d);
                    triangles.Add(c);
                }
            }
        }

        tubeMesh.SetVertices(vertices);
        tubeMesh.SetUVs(0, uvs);
        tubeMesh.SetTriangles(triangles, 0);
        tubeMesh.RecalculateNormals();
        tubeMesh.RecalculateBounds();
        // Tangents are computed from normals and UVs, so this comes after SetUVs and
        // RecalculateNormals.
        tubeMesh.RecalculateTangents();
        
        return tubeMesh;
    }

    private Quaternion GetPathRotation(int index, List<Vector3> path)
    {
        if(path.Count < 2) return Quaternion.identity;
        
        // The end rings face along their single adjacent segment; on a closed path both face
        // across the seam.
        if(closeLoop && (index == 0 || index == path.Count - 1))
            return Quaternion.LookRotation(path[1] - path[path.Count - 2]);

        if(index == 0)
            return Quaternion.LookRotation(path[1] - path[0]);
            
        if(index == path.Count - 1)
            return Quaternion.LookRotation(path[index] - path[index - 1]);
            
        // smoothPath aims the ring along the central difference between its two neighbours;
        // otherwise it faces the next sample.
        return smoothPath ? 
            Quaternion.LookRotation((path[index + 1] - path[index - 1]).normalized) :
            Quaternion.LookRotation(path[index + 1] - path[index]);
    }

    private float CalculatePathLength(List<Vector3> path)
    {
        float length = 0;
        for(int i = 1; i < path.Count; i++)
            length += Vector3.Distance(path[i], path[i-1]);
        return length;
    }

    private float CalculatePathDistance(List<Vector3> path, int index)
    {
        float distance = 0;
        for(int i = 1; i <= index; i++)
            distance += Vector3.Distance(path[i], path[i-1]);
        return distance;
    }

    private bool IsMeshValid(Mesh mesh)
    {
        if(mesh == null) return false;
        if(mesh.vertexCount < 3) return false;
        if(mesh.triangles == null || mesh.triangles.Length < 3) return false;
        return true;
    }

    private void AssignMesh(Mesh mesh)
    {
        // The filter and collider receive the same Mesh objects on every rebuild, and each slot is
        // emptied before it is set again.
        meshFilter.sharedMesh = null;
        meshCollider.sharedMesh = null;
        
        meshFilter.sharedMesh = mesh;
        if(meshCollider != null)
        {
            // The collider gets its own copy holding only positions and triangles, made once and
            // refilled on every rebuild.
            if(colliderMesh == null) colliderMesh = new Mesh();
            colliderMesh.Clear();
            // Only positions and triangles are copied; UVs and normals stay on tubeMesh alone.
            colliderMesh.vertices = mesh.vertices;
            colliderMesh.triangles = mesh.triangles;
            meshCollider.sharedMesh = colliderMesh;
        }
    }

    /// <summary>
    /// Prefabs go on the original transforms, which the Bezier curve also passes through.
    /// GenerateMesh gets here only with at least two non-null points, so points[i - 1] is valid for
    /// the last point, which faces away from its predecessor. closeLoop has no effect on these
    /// rotations.
    /// </summary>
    void SpawnObjectsAlongPath(List<Vector3> path)
    {
        // GenerateMesh has already cleared the list, so this call finds it empty.
        ClearSpawned();
        
        var points = pathPoints.Where(t => t != null).ToList();
        
        for(int i = 0; i < points.Count; i++)
        {
            Transform point = points[i];
            Quaternion rotation = Quaternion.LookRotation(
                (i < points.Count - 1 ? points[i + 1].position - point.position : 
                 point.position - points[i - 1].position).normalized
            );

            TrySpawnPrefab(centerPrefab, point.position, rotation);
            // The offsets are in the point's forward-facing frame, so floor, ceiling and border
            // sit radius away from the centre. This frame faces the next point, which can differ
            // from the ring's rotation when smoothPath is set.
            TrySpawnPrefab(floorPrefab, point.position + rotation * (Vector3.down * radius), rotation);
            TrySpawnPrefab(ceilingPrefab, point.position + rotation * (Vector3.up * radius), rotation);
            TrySpawnPrefab(borderPrefab, point.position + rotation * (Vector3.right * radius), rotation);
        }
    }

    private void TrySpawnPrefab(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        if(prefab == null) return;
        // Parenting to this transform makes the instances move with the tube.
        var obj = Instantiate(prefab, position, rotation, transform);
        spawnedObjects.Add(obj);
    }

    private void ClearSpawned()
    {
        foreach(var obj in spawnedObjects)
        {
            // The null check skips instances that were destroyed somewhere else.
            if(obj == null) continue;
            if(Application.isPlaying) Destroy(obj);
            else DestroyImmediate(obj);
        }
        spawnedObjects.Clear();
    }

    private void ApplyMaterial()
    {
        if(customMaterial != null)
        {
            meshRenderer.sharedMaterial = customMaterial;
            return;
        }
        
        // Creates the default material once, the first time the component is enabled with no custom
        // material, and reuses it after.
        if(defaultMaterial == null) defaultMaterial = new Material(Shader.Find("Standard"));
        defaultMaterial.color = defaultColor;
        meshRenderer.sharedMaterial = defaultMaterial;
    }

    void OnDrawGizmos()
    {
        // The handles drawn are the ones from the most recent GenerateBezierPath call.
        if(!showControlPoints || !useBezierCurve || pathPoints.Count < 2) return;
        
        Gizmos.color = Color.yellow;
        // Handles were computed from the non-null points, so they pair with those.
        var points = pathPoints.Where(t => t != null).ToList();
        // controlPoints1[i] is the start handle of segment i, which begins at points[i].
        for(int i = 0; i < controlPoints1.Count && i < points.Count; i++)
        {
            Gizmos.DrawSphere(controlPoints1[i], 0.1f);
            Gizmos.DrawLine(points[i].position, controlPoints1[i]);
        }

        // controlPoints2[i] belongs to the end of segment i at points[i + 1]. On a closed loop the
        // last segment ends at points[0], and this bound leaves that handle undrawn.
        for(int i = 0; i < controlPoints2.Count && i + 1 < points.Count; i++)
        {
            Gizmos.DrawSphere(controlPoints2[i], 0.1f);
            Gizmos.DrawLine(points[i + 1].position, controlPoints2[i]);
        }
    }
}
