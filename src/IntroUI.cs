/*
 * Shows the intro pages, logs a screen view for each page shown, and offers a button that moves on
 * to the tutorial scene. Start subscribes to the sliding panel's page changes, and OnDestroy
 * removes that subscription.
 */
using UnityEngine;


public class IntroUI : UIBase
{

    public bool Locked = false;
    public SlidingPanelManager slidding;

    protected override void Start()
    {
        base.Start();
        Init();
        Show();

        if (GameManager.Instance != null)
        {
            GameManager.Instance.sceneManager.FadeIn();
        }

        slidding.OnChangedPage += OnChangedPage;
        GAManager.Instance.LogScreen(string.Format(SceneNameLog.Intro, 1));
    }

    private void OnDestroy()
    {
        slidding.OnChangedPage -= OnChangedPage;
    }

    void OnChangedPage(int index, int max)
    {
        // Pages are zero-based, so index 0 logs as page 1, the same view Start logs.
        GAManager.Instance.LogScreen(string.Format(SceneNameLog.Intro, index + 1));
    }

    public void OnButtonTutorial_Click()
    {
        SoundManager.PlaySound(SoundName.Sound_CommonButton);

        if (Locked == true)
        {
            return;
        }

        // Ignores repeat taps until the delayed scene load has run.
        Locked = true;
        GameManager.DoDelayButton(this, () =>
        {
            GameManager.Instance.sceneManager.LoadScene("TutorialScene");
            Locked = false;
        });
    }
}
