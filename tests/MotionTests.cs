/*
 * Runs each motion or timing component alone on a fresh engine. Time advances through Scene.Play
 * in 0.02 s frames. The tests then check position, rotation, scale, material colour, or whether
 * objects still exist, against values worked out for that elapsed time.
 */
using UnityEngine;
using Xunit;

public class MotionTests
{
    public MotionTests() => Scene.Reset();

    [Fact]
    public void ByonacyFloatingBobsAboutItsStart()
    {
        var floating = Scene.Add<ByonacyFloating>(new Vector3(1, 2, 3));
        Scene.Play(0.5f);
        // 0.5 s is 25 frames. The object should then sit 0.5 above its start on y, with x and z
        // unchanged.
        Scene.Near(new Vector3(1, 2.5f, 3), floating.transform.position);
    }

    [Fact]
    public void PulseScalerScalesOnlyTheChosenAxes()
    {
        var pulse = Scene.Add<PulseScaler>(Vector3.zero);
        pulse.transform.localScale = new Vector3(2, 2, 2);
        pulse.frequency = 0.25f;
        Scene.Play(1);
        // After 50 frames x and y have fallen from 2 to 1.5 while z stays 2, so z is not among the
        // axes scaled by default.
        Scene.Near(new Vector3(1.5f, 1.5f, 2), pulse.transform.localScale);
    }

    [Fact]
    public void PulseUpDownAndRotateBobsAndTurns()
    {
        var pulse = Scene.Add<PulseUpDownAndRotate>(new Vector3(0, 1, 0));
        Scene.Play(0.5f);
        Scene.Near(new Vector3(0, 1.5f, 0), pulse.transform.position);
        // half is both sin 45° and cos 45°, so the expected forward vector means a 45 degree turn
        // about Y after 0.5 s, alongside the 0.5 rise.
        float half = Mathf.Sqrt(0.5f);
        Scene.Near(new Vector3(half, 0, half), pulse.transform.rotation * Vector3.forward);
    }

    [Fact]
    public void Ring3sideTurnsEachFrame()
    {
        var ring = Scene.Add<Ring3side>(Vector3.zero);
        ring.speedX = ring.speedZ = 0;
        ring.speedY = 3;
        Scene.Play(0.2f);
        float angle = 30 * Mathf.Deg2Rad;
        // 0.2 s is 10 frames, and at speedY 3 the expected yaw of 30 degrees works out to 3
        // degrees per frame.
        Scene.Near(new Vector3(Mathf.Sin(angle), 0, Mathf.Cos(angle)), ring.transform.rotation * Vector3.forward);
    }

    [Fact]
    public void ColorRandomizerBlendsThenStartsAgain()
    {
        var randomizer = Scene.Add<ColorRandomizer>(Vector3.zero);
        randomizer.changeTime = 0.2f;
        randomizer.waitTime = 0.1f;
        var material = randomizer.GetComponent<MeshRenderer>().material;
        // 0.3 s covers one 0.2 s change plus the 0.1 s wait, so the colour has moved off white.
        // The next 0.3 s must have begun a blend toward a different colour.
        Scene.Play(0.3f);
        var first = material.color;
        Assert.NotEqual(Color.white, first);
        Scene.Play(0.3f);
        Assert.NotEqual(first, material.color);
    }

    [Fact]
    public void DestroyAfterTimeDestroysItsObjectOnceLifeTimeHasPassed()
    {
        var timed = Scene.Add<DestroyAfterTime>(Vector3.zero);
        timed.LifeTime = 1;
        var go = timed.gameObject;
        Scene.Play(0.9f);
        Assert.Contains(go, Engine.Objects);
        // 45 frames (0.9 s) leave the object alive. Ten more bring the total to 1.1 s, past
        // LifeTime 1. The object must then compare equal to null under Unity's destroyed-object
        // equality and be gone from Engine.Objects.
        Scene.Play(0.2f);
        Assert.True(go == null);
        Assert.DoesNotContain(go, Engine.Objects);
    }

    [Fact]
    public void UnhideAfterTimeHidesThenShowsItsTarget()
    {
        var unhide = Scene.Add<UnhideAfterTime>(Vector3.zero);
        unhide.timeToUnhide = 0.5f;
        unhide.targetObject = new GameObject("target");
        // At 0.4 s, before timeToUnhide 0.5, the target is inactive. By 0.6 s it is active again.
        Scene.Play(0.4f);
        Assert.False(unhide.targetObject.activeSelf);
        Scene.Play(0.2f);
        Assert.True(unhide.targetObject.activeSelf);
    }
}
