// Stand-in for the IronSource ad service, which can't be had here: a rewarded video is available
// whenever the network is reachable and none while offline; showing one reports it and rewards it
// through the callback the game registered.
using System;
using UnityEngine;

public class IronSourcePlacement
{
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

    public static IronSource Agent { get { return agent; } }

    public bool isRewardedVideoAvailable()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public void showRewardedVideo()
    {
        bool available = isRewardedVideoAvailable();
        Console.WriteLine("[ads] show rewarded video: " + (available ? "watched" : "none available"));
        if (available)
            IronSourceEvents.Reward();
    }
}
