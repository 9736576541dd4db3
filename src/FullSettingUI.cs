/*
 * Full settings screen that slides up from 1136 units below. It has toggles for music, sound and
 * push notifications, buttons for the tutorial and story panels, and buttons that open information
 * pages in an embedded web view. Each toggle flips its setting in player data, and UpdateButton
 * redraws all three icons, starting or stopping menu music as needed. The tutorial, story and page
 * buttons share m_Lock with GameManager.DoDelayButton, and Show clears the lock. Pages are first
 * probed with WWWHelper.CheckPage; only a reachable page is loaded, and otherwise an error panel
 * appears.
 */
using UnityEngine;
using UnityEngine.UI;

public class FullSettingUI : UIBase
{
    public Button btnMusic;
    public Button btnSound;
    public Button btnPusnotification;

    public Sprite bgmOn;
    public Sprite bgmOff;

    public Sprite soundOn;
    public Sprite soundOff;

    public Sprite pushOn;
    public Sprite pushOff;

    public WebViewSettingUI m_WebViewSettingUI;

    private HowToPlayUI m_HowToPlayUI;
    private HowToPlayUI m_IntroUI;

    private PlayerData m_PlayerData;

    private bool m_Lock;

    public override void Init()
    {
        base.Init();
        // Begin and hide positions are both (0, -1136, 0), so the panel enters from and leaves to
        // the same point below the screen. The shown position is the origin.
        SetUIStyle(new UIStyle.MovementObjectStyleUI(this, rectTransform, new Vector3(0, -1136, 0), new Vector3(0, 0, 0), new Vector3(0, -1136, 0)));
        m_WebViewSettingUI.Init();
    }

    public override void Show()
    {
        base.Show();
        m_Lock = false;
    }

    protected override void Start()
    {
        base.Start();
        m_PlayerData = GameManager.Instance.dataInfoManager.playerData;
        // The first draw passes isUI true, so menu music BGM_B_01 is not restarted. An off setting
        // still stops the music.
        UpdateButton(true);
    }

    private void UpdateButton(bool isUI = false)
    {
        if (m_PlayerData.GetSettingMusic() == true)
        {
            btnMusic.image.sprite = bgmOn;
            if (!isUI)SoundManager.PlayMusic(SoundName.BGM_B_01);
            GameManager.Instance.dataInfoManager.playerData.SetSettingMusic(true);
        }
        else
        {
            btnMusic.image.sprite = bgmOff;
            SoundManager.StopAllMusic();
            GameManager.Instance.dataInfoManager.playerData.SetSettingMusic(false);
        }

        if (m_PlayerData.GetSettingSound() == true)
        {
            btnSound.image.sprite = soundOn;
            GameManager.Instance.dataInfoManager.playerData.SetSettingSound(true);
        }
        else
        {
            btnSound.image.sprite = soundOff;
            GameManager.Instance.dataInfoManager.playerData.SetSettingSound(false);
        }

        if (m_PlayerData.GetSettingPush() == true)
        {
            btnPusnotification.image.sprite = pushOn;
            GameManager.Instance.dataInfoManager.playerData.SetSettingPush(true);
        }
        else
        {
            btnPusnotification.image.sprite = pushOff;
            GameManager.Instance.dataInfoManager.playerData.SetSettingPush(false);
        }
    }

    public void ButtonExit_Click()
    {
        Hide();

        SoundManager.PlaySound(SoundName.Sound_XButton);
    }

    public void ButtonMusic_Click()
    {
        GameManager.Instance.dataInfoManager.playerData.ToogleSettingMusic();
        UpdateButton();

        SoundManager.PlaySound(SoundName.Sound_CommonButton);
    }

    public void ButtonSound_Click()
    {
        GameManager.Instance.dataInfoManager.playerData.ToogleSettingSound();
        UpdateButton();

        SoundManager.PlaySound(SoundName.Sound_CommonButton);
    }

    public void ButtonNotification_Click()
    {
        SoundManager.PlaySound(SoundName.Sound_CommonButton);
        // The push setting is flipped before it is read, so the new value decides the call. For
        // example, turning it from on to off calls UnRegister.
        GameManager.Instance.dataInfoManager.playerData.ToogleSettingPush();

        if (m_PlayerData.GetSettingPush() == false)
        {
            GameManager.Instance.pushNotification.UnRegister();
        }
        else
        {
            GameManager.Instance.pushNotification.Register();
        }

        UpdateButton();
    }

    public void ButtonTutorial_Click()
    {
        SoundManager.PlaySound(SoundName.Sound_CommonButton);
        if (m_Lock == true)
        {
            return;
        }
        m_Lock = true;
        GameManager.DoDelayButton(this, delegate
        {
            m_Lock = false;
            GameManager.Instance.uiManager.ShowHowToPlay(transform);
        });
    }

    public void ButtonStory_Click()
    {
        SoundManager.PlaySound(SoundName.Sound_CommonButton);
        if (m_Lock == true)
        {
            return;
        }
        m_Lock = true;
        GameManager.DoDelayButton(this, delegate
        {
            m_Lock = false;
            GameManager.Instance.uiManager.ShowIntro(transform);
        });
    }

    public void ButtonContactUs_Click()
    {
        ShowWebView(WebViewLink.contact);
        GAManager.Instance.LogScreen(SceneNameLog.Contact);
    }

    public void ButtonInfomation_Click()
    {
        ShowWebView(WebViewLink.information);
        GAManager.Instance.LogScreen(SceneNameLog.Information);
    }

    public void ButtonPolicy_Click()
    {
        ShowWebView(WebViewLink.policy);
        GAManager.Instance.LogScreen(SceneNameLog.PrivatePolicy);
    }

    public void ButtonTerm_Click()
    {
        ShowWebView(WebViewLink.terms);
        GAManager.Instance.LogScreen(SceneNameLog.TermOfUse);
    }

    public void ButtonTrade_Click()
    {
        ShowWebView(WebViewLink.law);
        GAManager.Instance.LogScreen(SceneNameLog.TradeLaw);
    }

    public void ButtonCompany_Click()
    {
        ShowWebView(WebViewLink.company);
        GAManager.Instance.LogScreen(SceneNameLog.Company);
    }

    private void ShowWebView(string link)
    {
        SoundManager.PlaySound(SoundName.Sound_CommonButton);
        // The click sound plays even when the lock rejects the click.
        if (m_Lock == true)
        {
            return;
        }
        m_Lock = true;
        GameManager.DoDelayButton(this, delegate
        {
            // The lock is released before the page check, so the check runs while new clicks are
            // already accepted.
            m_Lock = false;

            WWWHelper.CheckPage(link, delegate (bool pageAnswers)
            {
                if (pageAnswers == true)
                {
                    // A reachable page shows the loading overlay. WebViewSettingUI.OnLoadComplete
                    // force-hides it when loading ends, whether loading succeeded or not.
                    GameManager.Instance.uiManager.ShowLoadingUI(transform.root);
                    m_WebViewSettingUI.Show();
                    m_WebViewSettingUI.OpenURL(link);
                }
                else
                {
                    GameManager.Instance.uiManager.ShowErrorUI(transform.root, delegate (ErrorUI ui)
                    {
                        ui.OnClick += delegate
                        {
                            m_WebViewSettingUI.Show();
                            m_WebViewSettingUI.OpenURL(WebViewLink.terms);
                        };
                    });
                }
            });
        });
    }
}
