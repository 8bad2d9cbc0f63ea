// Stand-in for the IronSource ad service, which can't be had here: no rewarded video is ever
// available unless a test's own call makes one so; showing an available one reports its reward
// through the callback the game registered.
using System;

public class IronSourcePlacement
{
    public string getRewardName() { return "Revive"; }
}

public static class IronSourceEvents
{
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;

    internal static void Reward()
    {
        onRewardedVideoAdRewardedEvent?.Invoke(new IronSourcePlacement());
    }
}

public class IronSource
{
    private static readonly IronSource agent = new IronSource();
    private bool videoAvailable;

    public static IronSource Agent { get { return agent; } }

    /// <summary>For tests only: makes one rewarded video available.</summary>
    public void MakeRewardedVideoAvailableForTest()
    {
        videoAvailable = true;
    }

    public bool isRewardedVideoAvailable()
    {
        return videoAvailable;
    }

    public void showRewardedVideo()
    {
        Console.WriteLine("[ads] show rewarded video: " + (videoAvailable ? "watched" : "none available"));
        if (!videoAvailable)
            return;
        videoAvailable = false;
        IronSourceEvents.Reward();
    }
}
