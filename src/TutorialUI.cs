/*
 * Shows the tutorial pages, logs each page view, and turns the skip button into a home button on
 * the last page. Either way, the button loads the HomeSceneShare scene, which handles login and
 * data loading.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialUI : UIBase
{
    #region member
    public Button btnSkip;
    public Sprite skip;
    public Sprite home;
    public SlidingPanelManager slidderPanel;
    public bool Locked = false;
    protected override void Start()
    {
        base.Start();
        Init();
        Show();

        if (GameManager.Instance != null)
        {
            GameManager.Instance.sceneManager.FadeIn();
        }

        slidderPanel.OnChangedPage += OnPageChanged;
        GAManager.Instance.LogScreen(string.Format(SceneNameLog.Tutorial,1));
    }
    #endregion
    #region methods

    protected override void OnDestroy()
    {
        base.OnDestroy();
        slidderPanel.OnChangedPage -= OnPageChanged;
    }

    public void OnButtonSkip_Click()
    {
        SoundManager.PlaySound(SoundName.Sound_CommonButton);

        // Ignores repeat taps until the delayed scene load has run.
        if (Locked == true)
        {
            return;
        }

        Locked = true;
        GameManager.DoDelayButton(this, () =>
        {
            GameManager.Instance.sceneManager.LoadScene("HomeSceneShare");
            Locked = false;
        });
    }

    private void OnPageChanged(int pageIndex, int pageCount)
    {
        // The last page has index pageCount - 1, e.g. 3 with four pages; moving back off it
        // restores the skip sprite.
        if (pageIndex == pageCount - 1)
        {
            btnSkip.image.sprite = home;
        }
        else
        {
            btnSkip.image.sprite = skip;
        }

        GAManager.Instance.LogScreen(string.Format(SceneNameLog.Tutorial, pageIndex + 1));
    }
    #endregion
}
