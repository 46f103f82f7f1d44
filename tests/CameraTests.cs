/*
 * Checks SmartPlayerCameraFollow on a fresh engine each time: the constructor places the camera at
 * (7, 0, -1), links it to a new player object and sets collisionMask 1. Each test then changes one
 * setting, steps frames and compares the camera's position, facing or offset within a tolerance.
 */
using UnityEngine;
using Xunit;

public class CameraTests
{
    readonly Transform player;
    readonly SmartPlayerCameraFollow follow;

    public CameraTests()
    {
        // Reset runs before any object is made, so no object or setting from an earlier test
        // carries over.
        Scene.Reset();
        player = new GameObject("player").transform;
        follow = Scene.Add<SmartPlayerCameraFollow>(new Vector3(7, 0, -1));
        follow.player = player;
        // Mask 1 covers layer 0, where new objects such as the wall in the collision test sit, so
        // that wall blocks the camera until the mask is cleared.
        follow.collisionMask = 1;
    }

    [Fact]
    public void DefaultModeSettlesAtMinDistanceAlongTheOffsetAndLooksAtThePlayer()
    {
        player.position = new Vector3(1, 0, 1);
        // Three seconds are 150 frames of 0.02 s. After them the camera should sit 10 units from
        // the player along the offset's direction and face the player.
        Scene.Play(3);
        Scene.Near(player.position + follow.offset.normalized * 10, follow.transform.position);
        Scene.Near((player.position - follow.transform.position).normalized, follow.transform.rotation * Vector3.forward);
    }

    [Fact]
    public void OrbitTurnsTheOffsetAboutY()
    {
        follow.orbitMode = true;
        Scene.Play(1);
        // After 50 frames the offset should equal (0, 2, -5) turned 25 degrees about Y.
        Scene.Near(Quaternion.Euler(0, 25, 0) * new Vector3(0, 2, -5), follow.offset);
    }

    [Fact]
    public void ScrollerKeepsTheCamerasOwnValueOnTheLockedAxis()
    {
        follow.scrollerMode = true;
        follow.scrollerAxisLock = SmartPlayerCameraFollow.AxisLock.X;
        follow.minDistance = 1;
        Scene.Play(1);
        // The player's x is never set, yet the camera must keep its starting x of 7 because X is
        // the locked axis.
        Assert.Equal(7, follow.transform.position.x, 1e-4f);
    }

    [Fact]
    public void AWallOnTheMaskPullsTheCameraInFrontOfIt()
    {
        var wall = new GameObject("wall").AddComponent<MeshCollider>();
        wall.transform.position = new Vector3(0, 0, -4);
        wall.sharedMesh = new Mesh
        {
            vertices = new[] { new Vector3(-5, -5, 0), new Vector3(5, -5, 0), new Vector3(5, 5, 0), new Vector3(-5, 5, 0) },
            triangles = new[] { 0, 1, 2, 0, 2, 3 },
        };
        follow.offset = new Vector3(0, 0, -10);
        follow.smoothSpeed = 1;
        Engine.Frame(0.02f);
        // The quad is 10 by 10 in the plane z = -4. With smoothSpeed 1, a single frame should put
        // the camera 0.5 units in front of it on the player's side, not at z -10.
        Scene.Near(new Vector3(0, 0, -3.5f), follow.transform.position);

        // With mask 0 the wall is ignored, and the next frame should put the camera at the full
        // offset.
        follow.collisionMask = 0;
        Engine.Frame(0.02f);
        Scene.Near(new Vector3(0, 0, -10), follow.transform.position);
    }
}
