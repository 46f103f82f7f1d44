using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class WeightedPrefab
{
    public GameObject prefab; // The prefab to spawn
    public float weight = 1f; // The weight for this prefab
}

/// <summary>
/// Runs Update in the editor so ticking spawnNow in the inspector acts as a button.
/// </summary>
[ExecuteInEditMode]
public class HexagonAreaSpawner : MonoBehaviour
{
    [Header("Hexagon Settings")]
    public float radius = 5f; // Radius of the hexagon
    public int hexagonCount = 3; // Number of rings of hexagons around the centre one (0 = single hexagon, 1 = first ring, etc.)
    public bool randomRotation = true; // Whether to apply a random rotation to spawned prefabs
    public bool rotateY = true; // Enable random Y-axis rotation
    public bool rotateX; // Enable random X-axis rotation
    public bool rotateZ; // Enable random Z-axis rotation

    [Header("Prefabs to Spawn (Weighted)")]
    public WeightedPrefab[] weightedPrefabs; // Array of prefabs with spawn weights

    [Header("Spawn Options")]
    public bool spawnNow; // Trigger spawn in the inspector

    void Update()
    {
        if (spawnNow)
        {
            // Cleared before spawning so one tick spawns exactly once.
            spawnNow = false; // Reset the button state
            SpawnObjects();
        }
    }

    void SpawnObjects()
    {
        // Every child of this transform is destroyed, including ones not made here, so repeated
        // spawns never stack.
        ClearOldChildren();

        // Axial coordinates covering a hexagon of hexagonCount rings: 3n(n+1)+1 cells, e.g. 3
        // gives 37.
        for (int q = -hexagonCount; q <= hexagonCount; q++)
        {
            // Bounds r so the third cube coordinate, -q-r, also stays within ±hexagonCount.
            int rMin = Mathf.Max(-hexagonCount, -q - hexagonCount);
            int rMax = Mathf.Min(hexagonCount, -q + hexagonCount);

            for (int r = rMin; r <= rMax; r++)
            {
                // Calculate world position from axial coordinates
                Vector3 worldPos = HexToWorld(q, r);

                // Select a random prefab based on weights
                GameObject selectedPrefab = GetWeightedRandomPrefab();
                if (selectedPrefab == null) continue; // Skip if no prefab was selected

                // Calculate random rotation
                Quaternion randomRot = randomRotation ? GetRandomRotation() : Quaternion.identity;

                // Spawn the prefab as a child under this GameObject with random rotation
                GameObject spawned = Instantiate(selectedPrefab, worldPos + transform.position, randomRot, transform);
                // The name carries the axial coordinates, so each cell's object is identifiable.
                spawned.name = $"{selectedPrefab.name}_{q}_{r}";
            }
        }
    }

    /// <summary>
    /// Weights 1 and 3 pick the second prefab 75% of the time. An empty array or all-zero weights
    /// return null; a null array throws in the foreach.
    /// </summary>
    GameObject GetWeightedRandomPrefab()
    {
        float totalWeight = 0f;

        // Calculate total weight
        foreach (var weightedPrefab in weightedPrefabs)
        {
            totalWeight += weightedPrefab.weight;
        }

        // Generate a random value based on the total weight
        float randomValue = Random.Range(0f, totalWeight);
        float cumulativeWeight = 0f;

        // Select a prefab based on the random value
        foreach (var weightedPrefab in weightedPrefabs)
        {
            cumulativeWeight += weightedPrefab.weight;
            if (randomValue < cumulativeWeight)
            {
                return weightedPrefab.prefab;
            }
        }

        return null; // Fallback (e.g., if weights are all zero)
    }

    Quaternion GetRandomRotation()
    {
        float xRotation = rotateX ? Random.Range(0f, 360f) : 0f;
        float yRotation = rotateY ? Random.Range(0f, 360f) : 0f; // Random Y-axis rotation
        float zRotation = rotateZ ? Random.Range(0f, 360f) : 0f;

        return Quaternion.Euler(xRotation, yRotation, zRotation);
    }

    /// <summary>
    /// Converts hexagonal axial coordinates to world position.
    /// </summary>
    Vector3 HexToWorld(int q, int r)
    {
        // Pointy-top layout: neighbours along q are √3·radius apart, rows 1.5·radius apart. With
        // radius 5, (1,0) lands at x≈8.66, and (0,1) at x≈4.33, z=7.5.
        float x = radius * Mathf.Sqrt(3f) * (q + r / 2f);
        float z = radius * 1.5f * r;
        return new Vector3(x, 0, z);
    }

    void ClearOldChildren()
    {
        // Children are gathered first because destroying them while iterating the transform would
        // alter the collection being walked.
        var children = new List<GameObject>();
        foreach (Transform child in transform)
        {
            children.Add(child.gameObject);
        }
        foreach (var child in children)
        {
            // DestroyImmediate works in edit mode, where Destroy is not allowed.
            DestroyImmediate(child);
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;

        // Same axial bounds as SpawnObjects, so the outlines match the spawned cells.
        for (int q = -hexagonCount; q <= hexagonCount; q++)
        {
            int rMin = Mathf.Max(-hexagonCount, -q - hexagonCount);
            int rMax = Mathf.Min(hexagonCount, -q + hexagonCount);

            for (int r = rMin; r <= rMax; r++)
            {
                Vector3 center = HexToWorld(q, r) + transform.position;
                DrawHexGizmo(center);
            }
        }
    }

    /// <summary>
    /// Draws a hexagon outline centered at the specified position.
    /// </summary>
    void DrawHexGizmo(Vector3 center)
    {
        // The seventh corner is at 390°, the same point as the first.
        Vector3[] corners = new Vector3[7]; // Use 7 points to close the loop

        for (int i = 0; i < 7; i++)
        {
            float angleDeg = 30 + 60 * i; // Pointy-topped like HexToWorld, 60 degrees between corners
            float angleRad = Mathf.Deg2Rad * angleDeg;
            // Corners at distance radius match the √3·radius spacing in HexToWorld, so
            // neighbouring outlines share edges.
            corners[i] = center + new Vector3(Mathf.Cos(angleRad), 0, Mathf.Sin(angleRad)) * radius;
        }

        for (int i = 0; i < 6; i++) // Draw 6 lines for the hexagon edges
        {
            Gizmos.DrawLine(corners[i], corners[i + 1]);
        }
    }
}
