/*
 * Keeps one platform ad component in a static field: the constructor creates it and calls Init
 * with this manager. The component reports availability and finished views back through
 * ChangeCanViewAds and ViewAdsCompleted, which raise the static events only when a listener is
 * attached. ViewAds does nothing after Dispose clears the component.
 */
using UnityEngine;

public class AdsManager
{
    public static System.Action<bool> OnChangeCanViewAds;
    public static System.Action OnViewAdsCompleted;

    public static BaseAds m_ads;
    public AdsManager()
    {
        m_ads = MaioAdsAndroidManager.Create();
        m_ads.Init(this);
    }

    public void Dispose()
    {
        m_ads = null;
    }

    public void ChangeCanViewAds(bool canViewAds)
    {
        if (OnChangeCanViewAds != null)
        {
            OnChangeCanViewAds(canViewAds);
        }
    }

    public void ViewAdsCompleted()
    {
        if (OnViewAdsCompleted != null)
        {
            OnViewAdsCompleted();
        }
    }

    public void ViewAds()
    {
        GAManager.Instance.LogScreen(SceneNameLog.ViewAds);
        if (m_ads != null)
        {
            m_ads.ViewAds();
        }
    }
}
