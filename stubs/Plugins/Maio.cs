// Stand-in for the maio video-ad SDK's iOS API (Maio), kept plain: the game only ever creates the
// Android ad manager, so this API is compiled against and never runs. Its events are never raised,
// no ad can be shown, and Show does nothing.
using System;

public static class Maio
{
    public enum FailReason
    {
        Unknown
    }

    public static event Action OnInitialized;
    public static event Action<string, bool> OnChangedCanShow;
    public static event Action<string> OnStartAd;
    public static event Action<string, int, bool, string> OnFinishedAd;
    public static event Action<string> OnClickedAd;
    public static event Action<string> OnClosedAd;
    public static event Action<string, FailReason> OnFailed;

    public static string SdkVersion { get { return string.Empty; } }

    public static void SetAdTestMode(bool adTestMode) { }

    public static void Start(string mediaId) { }

    public static bool CanShow() { return false; }

    public static void Show() { }
}
