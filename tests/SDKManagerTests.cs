/*
 * Tests SDKManager on its own object: Make resets Host and adds a fresh component, Run advances
 * whole frames, and console output is captured to catch host calls.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in holds static state: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SDKManagerTests
{
    static SDKManager Make()
    {
        Host.Reset();
        return new GameObject("SDKManager").AddComponent<SDKManager>();
    }

    static void Run(float seconds)
    {
        // Seconds become frames at 60 per second, rounded, so Run(1) calls Host.Frame 60 times.
        for (int i = 0; i < Math.Round(seconds * 60); i++)
        {
            Host.Frame();
        }
    }

    [Fact]
    public void AdCountdownShowsOnceItRunsOut()
    {
        PlayerPrefs.DeleteAll();
        SDKManager sdk = Make();
        // With a 2-second countdown, 1 second is too early; after 2 seconds the first IsShowAd
        // returns true and the immediate second call returns false, so a shown ad uses up the
        // countdown.
        sdk.adInterval = sdk.timerNum = 2;
        Run(1);
        Assert.False(sdk.IsShowAd());
        Run(1);
        Assert.True(sdk.IsShowAd());
        Assert.False(sdk.IsShowAd());
    }

    [Fact]
    public void ShakeFollowsTheSavedSetting()
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            PlayerPrefs.DeleteAll();
            // With default prefs Shake vibrates; once isShake is 0 it writes nothing at all.
            Make().Shake();
            Assert.Contains("vibrate", output.ToString());
            PlayerPrefs.SetInt("isShake", 0);
            output.GetStringBuilder().Clear();
            Make().Shake();
            Assert.Equal("", output.ToString());
        }
        finally
        {
            Console.SetOut(console);
        }
    }
}
