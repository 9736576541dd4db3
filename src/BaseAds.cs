/*
 * Base ad component that stores the manager passed to Init and forwards availability changes and
 * completed views to it. Init must run before either callback, since both use the stored manager.
 */
using UnityEngine;

public class BaseAds : MonoBehaviour {
    /// <summary>
    /// Static, so every subclass instance sees the value once any instance sets it.
    /// </summary>
    protected static bool Initialized = false;
    protected AdsManager m_AdsManager;

    public virtual void Init(AdsManager adsManager)
    {
        m_AdsManager = adsManager;
    }

    protected virtual void ChangeCanViewAds(bool canViewAds)
    {
        m_AdsManager.ChangeCanViewAds(canViewAds);
    }

    protected virtual void ViewAdsCompleted()
    {
        m_AdsManager.ViewAdsCompleted();
    }

    public virtual void ViewAds()
    {
    }
}
