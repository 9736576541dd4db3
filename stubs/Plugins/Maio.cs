// Stand-in for the maio video-ad SDK's iOS API (Maio), kept plain: Start reports the SDK ready and
// ads viewable; Show plays an ad for a few seconds of game time, then reports it finished and
// closed, not skipped.
using System;
using UnityEngine;

public static class Maio
{
    public enum FailReason
    {
        Unknown,
        NetworkConnection,
        NetworkServer,
        Sdk,
        DownloadCancelled,
        AdStockOut,
        VideoPlayback
    }

    private const float AdSeconds = 3f;
    private static string s_Zone = string.Empty;
    private static bool s_Started;

    public static event Action OnInitialized;
    public static event Action<string, bool> OnChangedCanShow;
    public static event Action<string> OnStartAd;
    public static event Action<string, int, bool, string> OnFinishedAd;
    public static event Action<string> OnClickedAd;
    public static event Action<string> OnClosedAd;
    public static event Action<string, FailReason> OnFailed;

    public static string SdkVersion { get { return "1.0-standin"; } }

    public static void SetAdTestMode(bool adTestMode) { }

    public static void Start(string mediaId)
    {
        s_Started = true;
        if (OnInitialized != null)
            OnInitialized();
        if (OnChangedCanShow != null)
            OnChangedCanShow(s_Zone, true);
    }

    public static bool CanShow() { return s_Started; }

    public static void Show()
    {
        if (!s_Started)
        {
            if (OnFailed != null)
                OnFailed(s_Zone, FailReason.Sdk);
            return;
        }
        if (OnStartAd != null)
            OnStartAd(s_Zone);
        Engine.Later(AdSeconds, () =>
        {
            if (OnFinishedAd != null)
                OnFinishedAd(s_Zone, (int)AdSeconds, false, string.Empty);
            if (OnClosedAd != null)
                OnClosedAd(s_Zone);
        });
    }
}
