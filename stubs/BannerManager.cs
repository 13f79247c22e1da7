// Stand-in for the rewarded-video ad service: a video is ready at once, and the viewer watches it
// to the end unless a test says otherwise.
using System;
using UnityEngine;

public class BannerManager
{
    public static BannerManager Instance = new BannerManager();
    public static Action<bool> doneReward;
    public bool loaded = true;
    public bool watchToEnd = true;

    public bool IsBannerLoaded()
    {
        return loaded;
    }
    /// <summary>
    /// Plays the ready video, then reports whether it was watched to the end.
    /// </summary>
    public void ShowRewardBasedVideo()
    {
        loaded = false;
        Debug.Log("video " + (watchToEnd ? "watched to the end" : "closed early"));
        if (doneReward != null) doneReward(watchToEnd);
    }
    /// <summary>
    /// Asks for the next video.
    /// </summary>
    public void TryReward()
    {
        loaded = true;
    }
}
