/*
 * Shows the "Ready" banner before a battle: it drops in with a bounce, fades out, and then hands
 * off to the Go panel. That hand-off happens right away when the map is fixed, or otherwise when a
 * "PlayGoPanel" event arrives.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ReadyPanel : MonoBehaviour {

    public GoPanel goPanel;

    public Image imgReady;
    public float startAlpha;

    public Vector3 target;

    public float endAlpha;

    void Start () {
        // The listener is registered before the animation starts, and OnDestroy removes it so the
        // dispatcher keeps no reference to a destroyed panel.
        Mogo.Util.EventDispatcher.AddEventListener("PlayGoPanel", OnShowGo);
        GameManager.DoDelay(this, 1f, () =>
        {
            // After the 1 s outer delay and 0.2 s more, the banner bounces to anchored position
            // zero over 1 s. It fades in during 0.5 to 0.75 s, which overlaps the move.
            imgReady.rectTransform.DOAnchorPos(Vector3.zero, 1).SetDelay(0.2f).SetEase(Ease.OutBounce).OnStepComplete(CompletePos);
            imgReady.DOFade(1f, 0.25f).SetDelay(0.5f);
            SoundManager.PlaySound(SoundName.Sound_Ready_Go);
        });        
    }

    private void OnDestroy()
    {
        Mogo.Util.EventDispatcher.RemoveEventListener("PlayGoPanel", OnShowGo);
    }

    private void OnShowGo()
    {
        FadeComplete();
    }

    private void CompletePos()
    {
        // When the map is not fixed, only the fade runs, and the Go panel waits for the
        // "PlayGoPanel" event to call FadeComplete.
        if (GameManager.Instance.battleManager.mapManager.IsFixed() == false)
        {
            imgReady.DOFade(0f, 0.25f);
        }
        else
        {
            imgReady.DOFade(0f, 0.25f).OnComplete(FadeComplete);
        }
    }

    void FadeComplete()
    {
        // goPanel.Play is called before this object is deactivated, so the Go animation starts
        // while the Ready panel goes away.
        goPanel.Play();

        this.gameObject.SetActive(false);
    }
}
