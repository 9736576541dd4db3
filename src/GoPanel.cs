/*
 * Plays the "Go" part of the ready-go intro. Tweens grow and fade the Go image and a background,
 * and on completion it starts the battle music and tears down the ready-go UI.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GoPanel : MonoBehaviour {

    public Image background;
    public Image imgGo;

    public Vector3 goScaleTarget = new Vector3(1.2f, 1.2f, 1);

    public Vector3 backgroundScaleTarget = new Vector3(25f, 25f, 1);

    public void Play()
    {
        this.gameObject.SetActive(true);

        // Timeline: the Go image grows from 0 to 0.75 s and fades from 0.75 to 1.0 s. The
        // background grows from 0 to 1.0 s and fades from 0.5 to 0.9 s, so its scale tween ends
        // last and drives the completion handler.
        imgGo.rectTransform.DOScale(goScaleTarget, 0.75f);
        imgGo.DOFade(0f, 0.25f).SetDelay(0.75f);
        background.rectTransform.DOScale(backgroundScaleTarget, 1f).OnComplete(OnComlete);
        background.DOFade(0f, 0.4f).SetDelay(0.5f);
    }

    private void OnComlete()
    {
        SoundManager.PlayMusic(SoundName.BGM_B_02);

        this.gameObject.SetActive(false);

        // The null check and reset of the container reference let this handler run again without
        // destroying the same object twice.
        if (GameManager.Instance.uiManager.container.readyGoUI != null)
        {
            GameObject.Destroy(GameManager.Instance.uiManager.container.readyGoUI.gameObject);
            GameManager.Instance.uiManager.container.readyGoUI = null;
        }
    }
    
}
