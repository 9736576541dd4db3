/*
 * Runs the home screen that sends first-time players to the intro, lets others log in as guest or
 * through a social account, then loads config and player data before moving to the floor scene.
 * Start subscribes to social-login callbacks and download events, then either loads the intro
 * scene or checks the network. A login, from a button or a stored ID after a token check, records
 * the account and enters LoadConfigData. Download events raise m_PercentTarget, Update eases the
 * slider toward it, and the slider reaching 1 triggers Finished. The Locked flag and m_HomeState
 * are shared state that keeps this sequence from repeating.
 */
#region using
using UnityEngine;
using UnityEngine.UI;
using Mogo.Util;
using System.Collections;
using DG.Tweening;
#endregion

/// <summary>
/// Home Scene cho mod share full/  Guest  Face
/// </summary>
public class HomeSceneShareUI : UIBase
{
    /// <summary>
    /// Only LoadConfigData, LoadPlayerData and Finished run work in ChangeState; Idle and
    /// FristLogin are just stored.
    /// </summary>
    public enum HomeState
    {
        Idle,
        FristLogin,
        LoadConfigData,
        LoadPlayerData,
        Finished
    }
    #region members
    public Text lblResult;
    public GameObject loginRoot;
    public GameObject loadingRoot;
    public static bool deleteKey = true;
    public Slider sliderLoading;
    private SocialManager m_SocialManager;
    private HomeState m_HomeState;
    /// <summary>
    /// Slider goal in 0..1: config download progress maps to 0..0.8, a finished config download
    /// gives 0.99 and finished player data gives 1.
    /// </summary>
    private float m_PercentTarget;
    /// <summary>
    /// Time the slider animation is measured from; resetting it when config loading starts makes
    /// the bar start again from 0.
    /// </summary>
    private float m_Timer;
    /// <summary>
    /// Set before each login path and kept so it can be written to the player data once user data
    /// has loaded.
    /// </summary>
    private AccountType m_AccountType;
    #endregion

    #region methods
    public bool clearkey = false;

    /// <summary>
    /// Blocks further button presses while a DoDelayButton action is pending; each handler clears
    /// it inside its delayed action.
    /// </summary>
    private bool Locked = false;

    /// <summary>
    /// Set in Start to the most recently started instance.
    /// </summary>
    public static HomeSceneShareUI Instance = null;


    /// <summary>
    /// In lần load đầu tiên
    /// </summary>
    protected override void Start()
    {
        Instance = this;

        base.Start();

        Init();

        Show();

        if (GameManager.Instance != null)
        {
            GameManager.Instance.sceneManager.FadeIn();
        }

        m_SocialManager = new SocialManager();
        // The social flow reports through these in order: OnInitResult, then OnLoginResult, then
        // GetInfoCallback; OnDestroy removes them and disposes the manager.
        m_SocialManager.OnInitResult += OnInitResult;
        m_SocialManager.OnLoginResult += OnLoginResult;
        m_SocialManager.OnGetInfoResult += GetInfoCallback;

        // These events drive the progress bar and the step from config loading to player-data
        // loading; OnDestroy removes them.
        EventDispatcher.AddEventListener<float>("OnDownloadGameConfigProcess", OnDownloadFileConfigProcess);
        EventDispatcher.AddEventListener("OnDownloadGameConfigFinished", OnDownloadFileConfigFinished);
        EventDispatcher.AddEventListener("OnDownloadPlayerDataFinished", OnRequestPlayerDataFinished);

        // First-time players skip login and go to the intro scene; everyone else first passes the
        // network check.
        if (GameManager.Instance.dataInfoManager.playerData.IsFirstLogin() == true)
        {
            GameManager.Instance.sceneManager.LoadScene("IntroScene");
            GAManager.Instance.LogScreen(SceneNameLog.Home);
        }
        else
        {
            CheckInternet();

            GAManager.Instance.LogScreen(SceneNameLog.Splash);
            GAManager.Instance.LogScreen(SceneNameLog.Home2);
        }
    }

    protected override void OnDestroy()
    {

        if (m_SocialManager != null)
        {
            m_SocialManager.OnInitResult -= OnInitResult;
            m_SocialManager.OnLoginResult -= OnLoginResult;
            m_SocialManager.OnGetInfoResult -= GetInfoCallback;
            m_SocialManager.Dispose();
        }

        EventDispatcher.RemoveEventListener<float>("OnDownloadGameConfigProcess", OnDownloadFileConfigProcess);
        EventDispatcher.RemoveEventListener("OnDownloadGameConfigFinished", OnDownloadFileConfigFinished);
        EventDispatcher.RemoveEventListener("OnDownloadPlayerDataFinished", OnRequestPlayerDataFinished);
    }

    private void Update()
    {
        // Mathf.Lerp clamps its fraction to 0..1, so the bar reaches m_PercentTarget about 3.33 s
        // after m_Timer; e.g. with target 0.8 and 1.5 s elapsed, 0.45 × 0.8 = 0.36. Because the
        // value is target times fraction, the bar jumps whenever a new percent arrives.
        sliderLoading.value = Mathf.Lerp(0, m_PercentTarget, (Time.time - m_Timer) * 0.3f);
        // Only a target of exactly 1, set when player data finishes, lets the bar hit 1; the state
        // check keeps FinishedState and its scene load from running again on later frames.
        if (sliderLoading.value == 1 && m_HomeState != HomeState.Finished)
        {
            ChangeState(HomeState.Finished);
        }
    }

    public void ChangeState(HomeState state)
    {
        // The state is stored before the switch, so Update already sees Finished on the next frame
        // and does not re-enter.
        m_HomeState = state;

        switch (m_HomeState)
        {
            case HomeState.LoadConfigData:
                LoadConfigDataState();
                break;
            case HomeState.LoadPlayerData:
                LoadPlayerDataState();
                break;
            case HomeState.Finished:
                FinishedState();
                break;
            default:
                break;
        }
    }

    public void LoadConfigDataState()
    {
        GameManager.Instance.LoadFileConfig(null);
        // Restarting the timer here sets the bar animation back to 0 for the new load; progress
        // then arrives through the config download events.
        m_Timer = Time.time;
    }

    public void LoadPlayerDataState()
    {
        // The bar is not advanced here; m_PercentTarget becomes 1 only when the
        // player-data-finished event arrives.
        GameManager.Instance.LoadUserData(() =>
        {
            //Load data xong mới luu account type
            GameManager.Instance.dataInfoManager.playerData.accountType = m_AccountType;
        });
    }


    public void FinishedState()
    {
        GameManager.Instance.pushNotification.CheckSetting();

        GameManager.Instance.sceneManager.LoadScene("FloorScene");
    }

    public void OnButtonPlay_Click()
    {
        SoundManager.PlaySound(SoundName.Sound_CommonButton);

        if (Locked == true)
        {
            return;
        }

        Locked = true;
        // Guest login uses the device's unique identifier as the account ID and follows the same
        // Login path as social accounts.
        GameManager.DoDelayButton(this, () =>
        {
            string id = "test";
            id = SystemInfo.deviceUniqueIdentifier;
            m_AccountType = AccountType.Guest;
            Login(id);

            Locked = false;
        });
    }


    public void OnButtonFacebook_Click()
    {
        SoundManager.PlaySound(SoundName.Sound_CommonButton);

        if (Locked == true)
        {
            return;
        }

        Locked = true;
        GameManager.DoDelayButton(this, () =>
        {
            m_AccountType = AccountType.Facebook;
            // Starts the social flow; the loading overlay stays up until a failed init or login
            // hides it or GetInfoCallback force-hides it.
            m_SocialManager.Init(m_AccountType);
            GameManager.Instance.uiManager.ShowLoadingUI(transform.root, null);

            Locked = false;
        });
    }


    public void OnButtonTwister_Click()
    {
        SoundManager.PlaySound(SoundName.Sound_CommonButton);

        if (Locked == true)
        {
            return;
        }

        Locked = true;
        GameManager.DoDelayButton(this, () =>
        {
            Locked = false;
        });
    }

    public void OnButtonLogOut_Click()
    {
        // Unlike the other buttons this handler has no sound and no Locked check; it only logs out
        // and appends to the debug label.
        m_SocialManager.LogOut();
        lblResult.text += "\n***LogOut ";
    }

    public void OnButtonSetting_Click()
    {
        SoundManager.PlaySound(SoundName.Sound_CommonButton);

        if (Locked == true)
        {
            return;
        }

        Locked = true;

        GameManager.DoDelayButton(this, () =>
        {
            GameManager.Instance.uiManager.ShowFullSettingUI(transform.root);
            Locked = false;
        });
    }

    private void OnDownloadFileConfigProcess(float percent)
    {
        // Download progress fills at most 80% of the bar, e.g. 0.5 gives 0.4, leaving room for the
        // player-data step.
        m_PercentTarget = percent * 0.8f;
        Debug.Log(percent);
    }

    private void OnDownloadFileConfigFinished()
    {
        // 0.99 rather than 1 keeps Update from firing Finished before player data has loaded.
        m_PercentTarget = 0.99f;
        Debug.Log("OnDownloadFileConfigFinished");

        ChangeState(HomeState.LoadPlayerData);
    }

    private void OnRequestPlayerDataFinished()
    {
        m_PercentTarget = 1f;
        Debug.Log("OnRequestPlayerDataFinished");
    }

    private void OnInitResult(bool result)
    {
        lblResult.text += "\n***OnInitResult " + result;
        // After a successful init, an existing session skips straight to GetInfo; a failed init
        // only hides the loading overlay, and the login buttons stay shown for another try.
        if (result == true)
        {
            if (!m_SocialManager.IsLogined())
            {
                m_SocialManager.Login();
            }
            else
            {
                lblResult.text += "\n***Logined";
                m_SocialManager.GetInfo();
            }
        }
        else
        {
            GameManager.Instance.uiManager.HideLoading(null);
        }
    }

    private void OnLoginResult(LoginDataResult result)
    {
        lblResult.text += "\n***OnLoginResult " + result.success + " \n" + result.userName;
        if (result.success == true)
        {
            m_SocialManager.GetInfo();
        }
        else
        {
            GameManager.Instance.uiManager.HideLoading(null);
        }
    }

    private void GetInfoCallback(InfoDataResult result)
    {
        lblResult.text += "\n***GetInfoCallback" + result.success + " \n" + result.id + " \n" + result.userName;
        // The returned ID becomes the account ID and starts config loading, and the returned token
        // is passed to the cognitor manager's social sync.
        Login(result.id);
        GameManager.Instance.cognitorManager.SyncFacebook(result.token);
        GameManager.Instance.uiManager.container.loadingUI.ForceHide();
    }

    private void Login(string id)
    {
        // Swapping roots hides the login buttons and shows the progress bar for the rest of the
        // load.
        loadingRoot.gameObject.SetActive(true);
        loginRoot.gameObject.SetActive(false);

        GameManager.Instance.dataInfoManager.playerData.SetAccount(m_AccountType, id);
        ChangeState(HomeState.LoadConfigData);
    }

    private void CheckInternet()
    {
        // The progress bar stays hidden during the network check; which root appears next depends
        // on whether a stored ID exists.
        loadingRoot.gameObject.SetActive(false);

        WWWHelper.CheckInternet((b) =>
        {
            if (b)
            {
                OnConectedInternet();
            }
            else
            {
                OnNotConnect();
            }
        });
    }

    private void OnConectedInternet()
    {
        GameManager.Instance.uiManager.HideLoading(() =>
        {
            // With no stored ID, game config is downloaded first and only then are the login
            // buttons shown. A stored ID skips the buttons and shows the bar, and loading goes on
            // through GetToken only while the data manager is waiting on the server.
            if (!GameManager.Instance.dataInfoManager.playerData.GetIDFromLocal())
            {
                GameManager.Instance.dataInfoManager.DownloadGameConfigData(() =>
                {
                    loginRoot.gameObject.SetActive(true);
                }, true);
            }
            else
            {
                loadingRoot.gameObject.SetActive(true);
                if (GameManager.Instance.dataInfoManager.loadingState == DataInfoManager.LoadingState.WaitingServer)
                {
                    GetToken();
                }
            }
        });
    }

    private void OnNotConnect()
    {
        GameManager.Instance.uiManager.HideLoading(() =>
        {
            GameManager.Instance.uiManager.ShowErrorUI(transform, (obj) =>
            {
                // The retry handler clears itself after one click, so one error popup cannot start
                // several network checks.
                obj.OnClick += () =>
                {
                    GameManager.Instance.uiManager.ShowLoadingUI(transform, null);
                    CheckInternet();
                    obj.OnClick = null;
                };
            });
        });
    }

    #region Get Local Token

    /// <summary>
    /// Used for returning players without a social session: after one second it enters
    /// LoadConfigData without calling SetAccount.
    /// </summary>
    IEnumerator StartDelay()
    {
        //Khởi tạo một bộ thời gian để tải trước dữ liệu
        yield return new WaitForSeconds(1);
        ChangeState(HomeState.LoadConfigData);
        m_Timer = Time.time;
    }

    private void GetToken()
    {
        // Returning players with a social session replay the social login flow; others go to
        // config loading after the delay.
        if (GameManager.Instance.cognitorManager.LoginedFacebook() == true)
        {
            GetTokenFacebook();
        }
        else
        {
            StartCoroutine(StartDelay());
        }
    }

    private void GetTokenFacebook()
    {
        // Same steps as the social button, but without the sound or the Locked guard.
        m_AccountType = AccountType.Facebook;
        m_SocialManager.Init(m_AccountType);
        GameManager.Instance.uiManager.ShowLoadingUI(transform.root, null);
    }

    #endregion

    #endregion

}
