/*
 * Persistent singleton that owns the game's managers and drives the battle flow. Awake keeps the
 * first instance across scenes, builds the data, scene and UI managers, adds the sound, push and
 * Cognito components, and starts a coroutine that pumps LoadHelper. playerManager and
 * battleManager stay null until LoadFileConfig's download completes, so StartBattle, IsGameOver
 * and the exit paths need that first. A battle begins with JoinBattle, which records the level and
 * loads the play scene, followed by StartBattle.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{

    public bool loadXmlLocal = true;

    public static GameManager Instance;

    #region MANAGER
    public MySceneManager sceneManager { get; private set; }

    public UIManager uiManager { get; private set; }

    public BattleManager battleManager { get; private set; }

    public PlayerManager playerManager { get; private set; }

    public DataInfoManager dataInfoManager { get; set; }

    public CognitorManager cognitorManager;
    public PushNotification pushNotification { get; private set; }

    public GAManager gaManager;
    #endregion

    public bool skipViewMap;
    public Boolean Test = true;

    public bool useCognito;

    public int currentBattlePlay;
    #region Unity
    private void Awake()
    {
        // This runs before the duplicate check, so a second instance still clears the cache before
        // it destroys itself.
        Caching.CleanCache();
        if (Instance != null)
        {
            DestroyImmediate(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        Instance = this;
        Application.targetFrameRate = 40;
        Application.runInBackground = true;

        dataInfoManager = new DataInfoManager();
        sceneManager = new MySceneManager();
        uiManager = new UIManager();

        SoundManager sound = gameObject.AddComponent<SoundManager>();
        pushNotification = gameObject.AddComponent<PushNotification>();
        cognitorManager = gameObject.AddComponent<CognitorManager>();
        cognitorManager.Init();
        sound.Init();
        // gaManager is not created here; it must be assigned on this object, or this call throws.
        gaManager.Init();

        StartCoroutine(UpdateLoader());

        SoundManager.PlayMusic(SoundName.BGM_B_01);

    }

    /// <summary>
    /// The loop never ends; at 40 fps a frame lasts 25 ms, which is longer than the 0.02 s wait, so
    /// LoadHelper.Update effectively runs once per frame.
    /// </summary>
    IEnumerator UpdateLoader()
    {
        while (true)
        {
            LoadHelper.Update();
            yield return new WaitForSeconds(.02f);
        }
    }
    #endregion

    #region Load Data

    public void LoadFileConfig(Action finished = null)
    {
        dataInfoManager.DownloadGameConfigData(() =>
        {
            this.playerManager = new PlayerManager();
            this.battleManager = new BattleManager();

            if (finished != null)
            {
                finished();

            }

        },false);
    }

    /// <summary>
    /// finished is invoked without a null check, so callers must pass one.
    /// </summary>
    public void LoadUserData(Action finished)
    {
        dataInfoManager.DownloadPlayerData(() =>
        {
            finished();
        });
    }

    #endregion

    public void JoinBattle(int level)
    {
        currentBattlePlay = level;
        sceneManager.LoadScene("GamePlayScene");        
    }

    public void StartBattle(Action finished)
    {
        playerManager.OnJoinBattle(currentBattlePlay);
        battleManager.JoinBattle(finished);
    }

    public void RePlay()
    {
        GameManager.Instance.battleManager.ExitBattle();
        GameManager.Instance.sceneManager.ReloadCurScene();
        dataInfoManager.playerData.Save();
    }

    public void ExitBattle()
    {
        SoundManager.StopAllSound();
        GameManager.Instance.sceneManager.LoadScene("FloorScene");
        GameManager.Instance.battleManager.ExitBattle();
        dataInfoManager.playerData.Save();

        // The coroutine runs on this persistent object, so it survives the scene change and
        // restarts the music one second later.
        DoDelay(this, 1f, () =>
        {
            SoundManager.PlayMusic(SoundName.BGM_B_01);
        });
    }

    private void OnDestroy()
    {
        if (playerManager != null)
            playerManager.Dispose();

        if (battleManager != null)
            battleManager.Dispose();
    }

    /// <summary>
    /// Returns true as soon as the pacman's last cell matches the map's goal, or when the battle
    /// state is GameOver. mapManager goes through Unity's object truth test, so a destroyed map
    /// skips the goal check.
    /// </summary>
    public Boolean IsGameOver()
    {
        if (playerManager.pacman != null && GameManager.Instance.battleManager.mapManager && playerManager.pacman.lastCell.IsSame(GameManager.Instance.battleManager.mapManager.GetGoal()))
        {
            return true;
        }
        return GameManager.Instance.battleManager.gameState == GameState.GameOver;
    }

    private void OnApplicationQuit()
    {
        if(dataInfoManager!=null && dataInfoManager.playerData!=null)
            dataInfoManager.playerData.Save();
        Debug.Log("[***]OnApplicationQuit");
    }

    private void OnApplicationPause()
    {
        // Reuses the quit handler, so progress is saved whenever the app pauses.
        OnApplicationQuit();
        Debug.Log("[***]OnApplicationPause");
    }

    public static void DoDelayButton(MonoBehaviour mono, Action action)
    {
        mono.StartCoroutine(DoDelayAsync(action, .2f));
    }

    public static void DoDelay(MonoBehaviour mono, float delay, Action action)
    {
        mono.StartCoroutine(DoDelayAsync(action, delay));
    }

    /// <summary>
    /// The coroutine belongs to the given MonoBehaviour; if that object is destroyed first, the
    /// action never runs.
    /// </summary>
    private static IEnumerator DoDelayAsync(Action action, float delay)
    {
        yield return new WaitForSeconds(delay);
        action();
    }
}
