/*
 * iOS ad component driven by the SDK's static events. Start subscribes seven handlers, then either
 * starts the SDK, in test mode when GameManager's Test flag is set, or reports ads as available if
 * the shared Initialized flag is already true. OnInitialized sets that flag, OnChangedCanShow
 * forwards availability, and OnFinishedAd reports completion only for ads that were not skipped.
 * OnDestroy unsubscribes the same seven handlers.
 */
using UnityEngine;

public class MaioAdsiOSManager : BaseAds
{
    public static MaioAdsiOSManager Create()
    {
        Debug.Log("AdsManager create");
        GameObject go = new GameObject("MaioAdsiOSManager");
        return go.AddComponent<MaioAdsiOSManager>();
    }

    void Start()
    {
        Debug.Log("maio iOS SDK " + Maio.SdkVersion + " " + Initialized);

        // 現在広告が表示できるかどうかのイベントハンドラーを登録
        Maio.OnInitialized += OnInitialized;
        Maio.OnChangedCanShow += OnChangedCanShow;
        Maio.OnStartAd += OnStartAd;
        Maio.OnFinishedAd += OnFinishedAd;
        Maio.OnClickedAd += OnClickedAd;
        Maio.OnClosedAd += OnClosedAd;
        Maio.OnFailed += OnFailed;

        // maioの初期化
        if (!Initialized)
        {
            if (GameManager.Instance.Test)
            {
                Debug.Log("Test = " + GameManager.Instance.Test);
                Maio.SetAdTestMode(true);
            }
            Maio.Start("YOUR_MAIO_MEDIA_ID");
        }
        else
        {
            // Initialized was already set by an earlier OnInitialized, so availability is reported
            // as true without restarting the SDK.
            ChangeCanViewAds(true);
        }
    }

    /// <summary>
    /// The events are static, so they would keep referencing this destroyed component's handlers
    /// unless they are removed here.
    /// </summary>
    void OnDestroy()
    {
        // イベントハンドラー登録解除
        Maio.OnInitialized -= OnInitialized;
        Maio.OnChangedCanShow -= OnChangedCanShow;
        Maio.OnStartAd -= OnStartAd;
        Maio.OnFinishedAd -= OnFinishedAd;
        Maio.OnClickedAd -= OnClickedAd;
        Maio.OnClosedAd -= OnClosedAd;
        Maio.OnFailed -= OnFailed;
    }


    public override void ViewAds()
    {
        Debug.Log("ViewAds " + Maio.CanShow());
        // When no ad can be shown, nothing happens and neither completion nor failure is
        // forwarded.
        if (Maio.CanShow())
        {
            Maio.Show();
            // Music stops only when an ad is actually shown.
            SoundManager.StopAllMusic();
        }
    }


    /// <summary>
    /// SDKの初期化が完了したときに呼ばれます
    /// </summary>
    void OnInitialized()
    {
        Debug.Log("Maio.OnInitialized");
        Initialized = true;
    }

    /// <summary>
    /// 現在時点で広告が表示可能かのイベントを受け取ります
    /// </summary>
    /// <param name="zoneId">Zone ID</param>
    /// <param name="newValue">New value.</param>
    void OnChangedCanShow(string zoneId, bool newValue)
    {
        Debug.Log(string.Format("Maio.OnChangedCanShow('{0}', {1})", zoneId, newValue));
        ChangeCanViewAds(newValue);
    }

    /// <summary>
    /// 広告動画の再生が開始した時に呼ばれます
    /// </summary>
    /// <param name="zoneId">Zone ID</param>
    void OnStartAd(string zoneId)
    {
        Debug.Log(string.Format("Maio.OnStartAd('{0}')", zoneId));
    }

    /// <summary>
    /// 広告動画の再生が完了した時に呼ばれます
    /// </summary>
    /// <param name="zoneId">Zone ID</param>
    /// <param name="playtime">Playtime.</param>
    /// <param name="skipped">If set to <c>true</c> skipped.</param>
    /// <param name="rewardParam">Reward parameter.</param>
    void OnFinishedAd(string zoneId, int playtime, bool skipped, string rewardParam)
    {
        Debug.Log(string.Format("Maio.OnFinishedAd('{0}', {1}, {2}, '{3}')", zoneId, playtime, skipped, rewardParam));
        // 広告視聴完了を通知
        if (!skipped)
        {
            ViewAdsCompleted();
        }
    }

    /// <summary>
    /// 広告がクリックされた時に呼ばれます
    /// </summary>
    /// <param name="zoneId">Zone ID</param>
    void OnClickedAd(string zoneId)
    {
        Debug.Log(string.Format("Maio.OnClickedAd('{0}')", zoneId));
    }

    /// <summary>
    /// 広告が閉じた時に呼ばれます
    /// </summary>
    /// <param name="zoneId">Zone ID</param>
    void OnClosedAd(string zoneId)
    {
        Debug.Log(string.Format("Maio.OnClosedAd('{0}')", zoneId));
    }

    /// <summary>
    /// 広告の取得に失敗したとき、もしくは広告の視聴に失敗したときに呼ばれます
    /// </summary>
    /// <param name="zoneId">Zone ID</param>
    /// <param name="reason">Reason.</param>
    void OnFailed(string zoneId, Maio.FailReason reason)
    {
        // Failures are only logged; the manager's listeners are not told.
        Debug.Log(string.Format("Maio.OnFailed('{0}', {1}", zoneId, reason));
    }
}
