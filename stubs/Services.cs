// Stand-ins for outside services that are not rebuilt: the ad service (BaiduAdManager), analytics
// (Analytic) and the Facebook SDK (only its namespace, which OfflineReward imports).
using System;
using UnityEngine;

/// <summary>No video is ever shown: one counts as shown while a run has ads on.</summary>
public class BaiduAdManager
{
    public static BaiduAdManager Instance { get; } = new BaiduAdManager();

    /// <summary>Whether a rewarded video is available; the start's "ads off" clears it.</summary>
    public bool HasRewardVideo = true;

    public bool IsRewardVideoAvailable() => HasRewardVideo;

    public void ShowRewardedVideo(Action<bool> callback) => callback(HasRewardVideo);
}

public static class Analytic
{
    public static void ClaimDoubleReward() => Debug.Log("analytics: ClaimDoubleReward");
}

namespace Facebook.Unity
{
    public static class FB { }
}
