/*
 * Drives LicenseWindow and TermsOfServiceWindow through typing, key presses and clicks. The drawn
 * controls are read as text lines in Engine.Screen, and saved settings as Key=value lines in the
 * prefs file that Scene.Reset points at. Input is given before a Frame call, and its effect is
 * checked after it.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class WindowTests
{
    public WindowTests() => Scene.Reset();

    static void Frame() => Engine.Frame(0.02f);

    /// <summary>
    /// Saves a last-attempt time before Engine.Reset, which leaves the prefs file in place, so the
    /// new LicenseWindow reads it on its first frame.
    /// </summary>
    static void StartWithLockout(DateTime lastAttempt)
    {
        // The date is written with DateTime's current-culture ToString, so the window has to read
        // that format back.
        File.WriteAllText(Engine.PrefsPath, "LastAttemptDate=" + lastAttempt + "\n");
        Engine.Reset();
        new GameObject("license").AddComponent<LicenseWindow>();
        Frame();
    }

    [Fact]
    public void WrongKeysCountDownThenTheThirdLocksOutAndQuits()
    {
        new GameObject("license").AddComponent<LicenseWindow>();
        Engine.Type("WRONG-KEY");
        Frame();
        Assert.Contains("field: WRONG-KEY", Engine.Screen);
        // The first two wrong submits report 2 and then 1 remaining attempts without quitting.
        for (int remaining = 2; remaining > 0; remaining--)
        {
            Engine.Click("Submit");
            Frame();
            Assert.Contains("label: Invalid License. Attempts remaining: " + remaining, Engine.Screen);
            Assert.False(Engine.QuitRequested);
        }
        // The third wrong submit quits and saves LastAttemptDate, which starts the lockout.
        Engine.Click("Submit");
        Frame();
        Assert.True(Engine.QuitRequested);
        Assert.StartsWith("LastAttemptDate=", File.ReadAllText(Engine.PrefsPath));
    }

    [Fact]
    public void AStartInsideTheLockoutQuitsAndOneAfterItShowsTheWindow()
    {
        // A last attempt one day back still blocks start-up and one four days back does not, so
        // the lockout lasts somewhere between these.
        StartWithLockout(DateTime.Now.AddDays(-1));
        Assert.True(Engine.QuitRequested);
        Assert.DoesNotContain("window: Enter License Key", Engine.Screen);

        StartWithLockout(DateTime.Now.AddDays(-4));
        Assert.False(Engine.QuitRequested);
        Assert.Contains("window: Enter License Key", Engine.Screen);
    }

    [Fact]
    public void F8HidesAndShowsTheLicenseWindow()
    {
        new GameObject("license").AddComponent<LicenseWindow>();
        Frame();
        Assert.Contains("window: Enter License Key", Engine.Screen);
        Engine.Press(KeyCode.F8);
        Frame();
        // An empty Screen means nothing at all is drawn while the window is hidden.
        Assert.Empty(Engine.Screen);
        Engine.Press(KeyCode.F8);
        Frame();
        Assert.Contains("window: Enter License Key", Engine.Screen);
    }

    [Fact]
    public void AcceptingTheTermsNeedsTheTickThenStoresTheDateAndHidesTheWindowForLaterStarts()
    {
        new GameObject("terms").AddComponent<TermsOfServiceWindow>();
        // Pressing A before the box is ticked must neither close the window nor write any prefs.
        Engine.Press(KeyCode.A);
        Frame();
        Assert.Contains("window: Terms of Service", Engine.Screen);
        Assert.False(File.Exists(Engine.PrefsPath));
        // Space ticks the agreement toggle, which the Screen shows as [x].
        Engine.Press(KeyCode.Space);
        Frame();
        Assert.Contains("toggle: [x] I agree to the terms of services", Engine.Screen);
        Engine.Click("Accept (A)");
        Frame();
        Assert.Empty(Engine.Screen);
        Assert.StartsWith("LastAcceptedDate=", File.ReadAllText(Engine.PrefsPath));

        // Engine.Reset without Scene.Reset keeps the prefs file, so the stored date makes the new
        // window stay hidden.
        Engine.Reset();
        new GameObject("terms").AddComponent<TermsOfServiceWindow>();
        Frame();
        Assert.Empty(Engine.Screen);
    }

    [Fact]
    public void DecliningTheTermsQuits()
    {
        new GameObject("terms").AddComponent<TermsOfServiceWindow>();
        // D declines the terms and requests a quit.
        Engine.Press(KeyCode.D);
        Frame();
        Assert.True(Engine.QuitRequested);
    }
}
