// Stand-in for the Vungle SDK's static Vungle class (global namespace) as
// DRAVEDEX.Monetization.VungleAds uses it: init, load and play finish at once, and every play
// reports started, rewarded and ended. A loaded placement stays available after playing.
// ResetForTests() is for tests only (drops handlers and loaded placements); no start, setting or
// game file calls it.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Vungle
{
    private static readonly HashSet<string> s_loaded = new HashSet<string>();

    public static event Action onInitializeEvent;
    public static event Action<string, bool> adPlayableEvent;
    public static event Action<string> onAdStartedEvent;
    public static event Action<string> onAdEndEvent;

    [Obsolete("onAdRewardedEvent is deprecated; the end-of-ad event reports the view.")]
    public static event Action<string> onAdRewardedEvent;

    public static void init(string appId)
    {
        Debug.Log("[Vungle] Initialized (app " + appId + ")");
        if (onInitializeEvent != null)
            onInitializeEvent();
    }

    public static void loadAd(string placementId)
    {
        Debug.Log("[Vungle] Loaded placement '" + placementId + "'");
        s_loaded.Add(placementId ?? "");
        if (adPlayableEvent != null)
            adPlayableEvent(placementId, true);
    }

    public static bool isAdvertAvailable(string placementId)
    {
        return s_loaded.Contains(placementId ?? "");
    }

    public static void playAd(string placementId)
    {
        Debug.Log("[Vungle] Played placement '" + placementId + "' to the end");
        if (onAdStartedEvent != null)
            onAdStartedEvent(placementId);
#pragma warning disable CS0618
        if (onAdRewardedEvent != null)
            onAdRewardedEvent(placementId);
#pragma warning restore CS0618
        if (onAdEndEvent != null)
            onAdEndEvent(placementId);
    }

    public static void onPause()
    {
        Debug.Log("[Vungle] Paused");
    }

    public static void onResume()
    {
        Debug.Log("[Vungle] Resumed");
    }

    // Test-only: forgets every handler and loaded placement.
    public static void ResetForTests()
    {
        s_loaded.Clear();
        onInitializeEvent = null;
        adPlayableEvent = null;
        onAdStartedEvent = null;
        onAdEndEvent = null;
#pragma warning disable CS0618
        onAdRewardedEvent = null;
#pragma warning restore CS0618
    }
}
