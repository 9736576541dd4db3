/*
 * Story intro panel that logs a screen view for page 1 on Start and for each page it slides to.
 * Back hides it with the close sound.
 */
using UnityEngine;

public class IntroSettingUI : UIBase
{
    public SlidingPanelManager slidderPanel;

    protected override void Start()
    {
        base.Start();
        slidderPanel.OnChangedPage += OnPageChanged;
        GAManager.Instance.LogScreen(string.Format(SceneNameLog.Intro, 1));
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        slidderPanel.OnChangedPage -= OnPageChanged;
    }

    private void OnPageChanged(int pageIndex, int pageCount)
    {
        // The zero-based index is shifted by one, so the logged pages start at 1.
        GAManager.Instance.LogScreen(string.Format(SceneNameLog.Intro, pageIndex + 1));
    }

    public void ButtonBack_Click()
    {
        SoundManager.PlaySound(SoundName.Sound_XButton);
        Hide();
    }
}
