/*
 * Android ad component that calls a Java bridge class through AndroidJavaClass. ViewAds shows a
 * loading UI, initialises the bridge on first use through the static Initialized flag shared with
 * BaseAds, and then asks the bridge to show an ad. The handler methods forward availability and
 * unskipped finishes to the manager; their string overloads parse the value with bool.Parse. Start
 * reports ads as available straight away.
 */
using UnityEngine;

public class MaioAdsAndroidManager : BaseAds {
    private static bool canShow = false;

    /// <summary>
    /// Create maio manager
    /// </summary>
    /// <returns>MaioManager</returns>
    public static MaioAdsAndroidManager Create()
    {
        Debug.Log("AdsManager create");
        // Init later passes this GameObject's name to the bridge.
        GameObject go = new GameObject("MaioAdsAndroidManager");
        return go.AddComponent<MaioAdsAndroidManager>();
    }

    void Start()
    {
        // Availability is reported as true at start without asking the bridge.
        OnChangedCanShowEventHandler(true);
    }

    void OnDestroy()
    {
    }

    public override void ViewAds()
    {
        if (FloorUI.Instance != null)
        {
            // The loading UI is parented to whichever screen exists, FloorUI first;
            // OnFinishedAdEventHandler hides it.
            GameManager.Instance.uiManager.ShowLoadingUI(FloorUI.Instance.transform, null);
        }
        else if (GamePlayUI.Instance != null)
        {
            GameManager.Instance.uiManager.ShowLoadingUI(GamePlayUI.Instance.transform, null);
        }

        if (!Initialized)
        {
            AndroidJavaClass maioClass = new AndroidJavaClass("maiounitysample.maiounitylibrary.MaioBridge");

            Debug.Log(this.SdkVersion());
            // Passes the name given to this GameObject, the one set in Create when the component
            // was made there.
            Init("YOUR_MAIO_MEDIA_ID", gameObject.name);
            Initialized = true;

            Debug.Log("[***]Initialized");
        }
        Debug.Log("[***]ViewAds");

        AndroidJavaClass maioBridge = new AndroidJavaClass("maiounitysample.maiounitylibrary.MaioBridge");
        maioBridge.CallStatic("show");
    }

    /// <summary>
    /// 現在時点で広告が表示可能かのイベントを受け取ります
    /// </summary>
    /// <param name="newValue">New value.</param>
    public void OnChangedCanShowEventHandler(bool newValue)
    {
        Debug.Log("[***] OnChangedCanShowEventHandler bool = " + newValue);
        ChangeCanViewAds(newValue);
    }

    public void OnChangedCanShowEventHandler(string newValue)
    {
        Debug.Log("[***] OnChangedCanShowEventHandler string = " + newValue);
        // bool.Parse accepts only "true" or "false", ignoring case and surrounding whitespace, and
        // throws FormatException for anything else, so no change is forwarded.
        ChangeCanViewAds(bool.Parse(newValue));
    }

    public string SdkVersion()
    {
        AndroidJavaClass maioClass = new AndroidJavaClass("maiounitysample.maiounitylibrary.MaioBridge");
        return maioClass.CallStatic<string>("getSdkVersion");
    }

    /// <summary>
    /// テストモード設定
    /// </summary>
    /// <param name="adTestMode">If set to <c>true</c> ad test mode.</param>
    public void SetAdTestMode(bool adTestMode)
    {
        AndroidJavaClass maioClass = new AndroidJavaClass("maiounitysample.maiounitylibrary.MaioBridge");
        maioClass.CallStatic("setTestMode", adTestMode);
    }

    /// <summary>
    /// maioの初期化
    /// </summary>
    /// <param name="mediaId">Media identifier.</param>
    /// <param name="gameName">Game name.</param>
    public void Init(string mediaId, string gameName)
    {
        AndroidJavaClass maioClass = new AndroidJavaClass("maiounitysample.maiounitylibrary.MaioBridge");
        maioClass.CallStatic("init", mediaId, gameName);
    }

    /// <summary>
    /// Raises the finished ad event handler event.
    /// </summary>
    /// <param name="skippedstr">Skippedstr.</param>
    public void OnFinishedAdEventHandler(string skippedstr)
    {
        // Only an ad that was not skipped is reported as completed; skippedstr is "true" or "false".
        GameManager.Instance.uiManager.HideLoading();
        Debug.Log("[***] OnFinishedAdEventHandler " + skippedstr);
        // 広告視聴完了を通知
        if (!bool.Parse(skippedstr))
            ViewAdsCompleted();
    }
}
