/*
 * In-battle pause panel with sound and music toggles, a resume button, and an exit button that
 * leaves the battle only after an internet check succeeds. Init gives the panel a sliding style
 * between beginPos, showPos and hidePos. Toggle clicks flip the stored setting in player data,
 * then UpdateButton redraws the icons and starts or stops music to match. m_Lock is cleared on
 * each Show and stops repeated clicks from queuing a second resume or exit while a delayed action
 * or check is pending.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleSettingUI : UIBase
{
    public Sprite soundOn;
    public Sprite soundOff;
    public Sprite musicOn;
    public Sprite musicOff;

    public Button btnSound;
    public Button btnMusic;

    private PlayerData m_PlayerData;
    public Vector3 beginPos;
    public Vector3 showPos;
    public Vector3 hidePos;

    public RectTransform slideObject;

    private bool m_Lock;

    protected override void Start()
    {
        base.Start();
        m_PlayerData = GameManager.Instance.dataInfoManager.playerData;
        // Passing isUI true on the first draw refreshes the icons without restarting the battle
        // music. A stored off setting still stops all music.
        UpdateButton(true);
    }

    public override void Show()
    {
        base.Show();
        m_Lock = false;
        GAManager.Instance.LogScreen(SceneNameLog.BattleSetting);
    }

    public override void Init()
    {
        base.Init();
        SetUIStyle(new UIStyle.MovementObjectStyleUI(this, slideObject, beginPos, showPos, hidePos));
    }

    /// <summary>
    /// Each branch writes back into player data the value it has just read.
    /// </summary>
    private void UpdateButton(bool isUI = false)
    {
        if (m_PlayerData.GetSettingMusic() == true)
        {
            btnMusic.image.sprite = musicOn;
            // Battle music BGM_B_02 starts only after a real toggle, not on the first draw.
            if (!isUI) SoundManager.PlayMusic(SoundName.BGM_B_02);
            GameManager.Instance.dataInfoManager.playerData.SetSettingMusic(true);
        }
        else
        {
            btnMusic.image.sprite = musicOff;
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
    }

    public void OnButtonResume_Click()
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
            Hide();
        });
    }

    public void OnButtonExit_Click()
    {
        SoundManager.PlaySound(SoundName.Sound_CommonButton);
        // Music stops before the lock check, so even a repeated exit click silences it.
        SoundManager.StopAllMusic();
        if (m_Lock == true)
        {
            return;
        }
        m_Lock = true;
        CheckInternet();
    }

    public void OnButtonSound_Click()
    {
        // The setting is toggled first, then redrawn, so UpdateButton sees the new value.
        GameManager.Instance.dataInfoManager.playerData.ToogleSettingSound();
        UpdateButton();
        SoundManager.PlaySound(SoundName.Sound_CommonButton);
    }

    public void OnButtonMusic_Click()
    {
        GameManager.Instance.dataInfoManager.playerData.ToogleSettingMusic();
        UpdateButton();
        SoundManager.PlaySound(SoundName.Sound_CommonButton);
    }

    private void CheckInternet()
    {
        // Shows the loading overlay, then waits for the asynchronous check. The result chooses
        // between leaving the battle and showing an error panel that retries.
        GameManager.Instance.uiManager.ShowLoadingUI(transform.root);
        WWWHelper.CheckInternet(delegate (bool connected)
        {
            if (connected == true)
            {
                OnConectedInternet();

            }
            else
            {
                OnNotConnect();
            }
        });

    }

    void OnConectedInternet()
    {
        // ForceHide removes the overlay at once, skipping LoadingUI's one-second delay, before the
        // delayed exit.
        GameManager.Instance.uiManager.container.loadingUI.ForceHide();
        GameManager.DoDelayButton(this, delegate
        {
            m_Lock = false;
            GameManager.Instance.ExitBattle();
        });
    }

    void OnNotConnect()
    {
        // After the overlay hides, an error panel is shown. Its click handler runs the check again
        // and then clears itself, so one click makes one retry.
        GameManager.Instance.uiManager.HideLoading(delegate {
            GameManager.Instance.uiManager.ShowErrorUI(transform.root, delegate (ErrorUI obj)
            {
                obj.OnClick += delegate
                {
                    CheckInternet();
                    obj.OnClick = null;
                };
            });
        });
    }
}
