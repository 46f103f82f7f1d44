using UnityEngine;

public class SmartPlayerCameraFollow : MonoBehaviour
{
    public enum AxisLock
    {
        None,
        X,
        Y,
        Z
    }

    public Transform player; // Reference to the player
    public Vector3 offset = new Vector3(0f, 2f, -5f); // Default offset
    public float smoothSpeed = 0.125f; // Smooth speed for camera follow
    public LayerMask collisionMask; // Layers to detect collisions
    public float collisionRadius = 0.5f; // Radius for collision detection

    // Camera type toggles
    public bool orbitMode;
    public bool adventureMode;
    public bool sideViewMode;
    public bool topDownMode;
    public bool scrollerMode;
    public bool cinematicFaceFocus;
    public bool cinematicFullBodyFocus;

    // Scroller axis lock
    public AxisLock scrollerAxisLock;

    // Distance constraints
    public float minDistance = 10f;
    public float maxDistance = 100f;

    private Vector3 desiredPosition;
    private Vector3 smoothedPosition;

    /// <summary>
    /// LateUpdate runs after other Updates, so the camera follows the player's position for this
    /// frame.
    /// </summary>
    void LateUpdate()
    {
        if (player == null) return;

        // Apply camera type behaviors
        if (orbitMode)
        {
            OrbitCamera();
        }
        else if (adventureMode)
        {
            AdventureCamera();
        }
        else if (sideViewMode)
        {
            SideViewCamera();
        }
        else if (topDownMode)
        {
            TopDownCamera();
        }
        else if (scrollerMode)
        {
            ScrollerCamera();
        }
        else if (cinematicFaceFocus)
        {
            CinematicFaceFocus();
        }
        else if (cinematicFullBodyFocus)
        {
            CinematicFullBodyFocus();
        }
        else
        {
            DefaultCamera();
        }

        // Enforce distance constraints
        float currentDistance = Vector3.Distance(desiredPosition, player.position);
        // Default minDistance 10 exceeds the default offset length, about 5.4, so the camera is
        // pushed out to 10 along the offset direction. If desiredPosition equals the player
        // position, the direction is zero and no push happens.
        if (currentDistance < minDistance)
        {
            Vector3 direction = (desiredPosition - player.position).normalized;
            desiredPosition = player.position + direction * minDistance;
        }
        else if (currentDistance > maxDistance)
        {
            Vector3 direction = (desiredPosition - player.position).normalized;
            desiredPosition = player.position + direction * maxDistance;
        }
        HandleCollision(); // A wall still comes first, so the limits never push the camera through it

        // Smoothly move the camera to the desired position
        smoothedPosition = Vector3.Lerp(transform.position, desiredPosition, smoothSpeed);
        transform.position = smoothedPosition;
        transform.LookAt(player); // Always look at the player
    }

    void DefaultCamera()
    {
        // Default camera behavior using the offset
        desiredPosition = player.position + offset;
        HandleCollision();
    }

    void OrbitCamera()
    {
        float rotationSpeed = 25f; // Degrees per second
        // The rotated offset is stored back, so the orbit accumulates: 25°/s completes a circle in
        // 14.4 s.
        offset = Quaternion.Euler(0, rotationSpeed * Time.deltaTime, 0) * offset; // Rotate around the y-axis
        desiredPosition = player.position + offset;
        HandleCollision();
    }

    void AdventureCamera()
    {
        // Adventure mode: Standard behind-the-player perspective
        offset = new Vector3(0f, 2f, -5f);
        desiredPosition = player.position + offset;
        HandleCollision();
    }

    void SideViewCamera()
    {
        // Side-view mode: View the player from the side
        offset = new Vector3(5f, 2f, 0f); // Positioned to the right
        desiredPosition = player.position + offset;
        HandleCollision();
    }

    void TopDownCamera()
    {
        // Top-down mode: View the player from directly above
        offset = new Vector3(0f, 10f, 0f); // Elevated straight above
        desiredPosition = player.position + offset;
        HandleCollision();
    }

    void ScrollerCamera()
    {
        // Scroller mode: Locks camera movement to a specific axis
        offset = new Vector3(0f, 2f, -5f); // Default scroller offset
        desiredPosition = player.position + offset;

        // Lock movement to the selected axis
        switch (scrollerAxisLock)
        {
            case AxisLock.X:
                // The locked axis keeps the camera's current coordinate, so it never moves along
                // that axis.
                desiredPosition.x = transform.position.x;
                break;
            case AxisLock.Y:
                desiredPosition.y = transform.position.y;
                break;
            case AxisLock.Z:
                desiredPosition.z = transform.position.z;
                break;
        }

        HandleCollision();
    }

    void CinematicFaceFocus()
    {
        // Cinematic Face Focus: Focus on the player's face
        offset = new Vector3(0f, 1.5f, -3f);
        desiredPosition = player.position + offset;
        HandleCollision();
    }

    void CinematicFullBodyFocus()
    {
        // Cinematic Full Body Focus: Focus on the player's full body
        offset = new Vector3(0f, 3f, -7f);
        desiredPosition = player.position + offset;
        HandleCollision();
    }

    void HandleCollision()
    {
        // Check for collisions between the player and the camera
        RaycastHit hit;
        // Zero when the desired position is on the player, in which case the cast has no
        // direction.
        Vector3 direction = (desiredPosition - player.position).normalized;
        float distance = Vector3.Distance(player.position, desiredPosition);

        // The cast runs from the player toward the camera; colliders already overlapping the start
        // sphere are not reported.
        if (Physics.SphereCast(player.position, collisionRadius, direction, out hit, distance, collisionMask))
        {
            // Adjust the camera's position to avoid collision
            desiredPosition = hit.point - direction * collisionRadius;
        }
    }
}
