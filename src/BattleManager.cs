/*
 * Owns one battle's managers and its game state. JoinBattle creates the map and point-mark
 * components, starts the mission and initialises the map asynchronously. The init callback
 * finishes setup: it brings up the camera, marks and enemies, sets Playing, and installs the
 * turn-based system. The OnGameOver and OnWin handlers stop the sound and set GameOver, and a win
 * also records stage progress and newly eaten fruit kinds. ExitBattle disposes and destroys
 * everything in turn and resets the state to NoStart.
 */
using UnityEngine;
using Mogo.Util;
using System.Linq;
using System.Collections.Generic;

public class BattleManager : IEventManager
{
    /// <summary>
    /// Reset to 0 by JoinBattle and incremented once per EndTurn.
    /// </summary>
    public int turnCount = 0;

    public BaseBattleSystem battleSystem { get; private set; }

    public MapManager mapManager { get; private set; }

    public EnemyManager enemyManager { get; private set; }

    public PointMarkManager pointMarkManager { get; private set; }

    public GameState gameState { get; set; }

    public LightFruitManager lightFruitManager { get; private set; }

    public BattleManager()
    {
        AddListeners();
    }

    public void Dispose()
    {
        RemoveListeners();
        ExitBattle();
    }

    public void AddListeners()
    {
    }

    public void RemoveListeners()
    {
    }

    public void SetBattleSystem(BaseBattleSystem battleSystem)
    {
        this.battleSystem = battleSystem;
        // The system is entered as soon as it is assigned.
        this.battleSystem.OnEnter();

    }

    public void ExitBattle()
    {
        // Every step is null-checked, so ExitBattle also works when JoinBattle never ran or the
        // map init callback has not yet created the enemy manager. Dispose calls it too.
        if (battleSystem != null)
        {
            battleSystem.Dispose();
        }

        if (mapManager != null)
        {
            mapManager.Dispose();
        }

        if (enemyManager != null)
        {
            enemyManager.Dispose();
            enemyManager = null;
        }

        GameManager.Instance.playerManager.ExitBattle();

        // The map and point-mark components share one GameObject, so both checks destroy the same
        // object.
        if (pointMarkManager != null && pointMarkManager.gameObject != null)
        {
            GameObject.Destroy(pointMarkManager.gameObject);
        }

        if (mapManager != null && mapManager.gameObject != null)
        {
            GameObject.Destroy(mapManager.gameObject);
        }

        pointMarkManager = null;
        mapManager = null;

        gameState = GameState.NoStart;

        if (lightFruitManager != null)
        {
            lightFruitManager.Dispose();
            lightFruitManager = null;
        }
        SoundManager.StopAllMusic();

        EventDispatcher.RemoveEventListener("OnGameOver", new System.Action<GameOverStatus>(GameOver));
        EventDispatcher.RemoveEventListener("OnWin", new System.Action(GameClear));
    }

    public void JoinBattle(System.Action finished)
    {
        var panCam = Camera.main.gameObject.AddComponent<PanCamera>();

        GameObject _MapManager = new GameObject("MapManager");
        mapManager = _MapManager.AddComponent<MapManager>();
        pointMarkManager = _MapManager.AddComponent<PointMarkManager>();

        lightFruitManager = new LightFruitManager();

        GameManager.Instance.dataInfoManager.playerData.StartMission();
        turnCount = 0;

        // Init completes through a callback, so enemyManager and battleSystem stay unset and
        // gameState stays as it was until the callback fires.
        mapManager.Init(() =>
        {
            panCam.Init();
            pointMarkManager.Init();
            enemyManager = new EnemyManager();
            // 有需要唔TurnBase之外的系统，就在对象里面创建它，然后赋值给 battleSystem。更换的时候切换这个
            // 变量就能改变系统的行为方式
            gameState = GameState.Playing;
            SetBattleSystem(new Battle.TurnBase.TurnBaseBattleSystem());
            if (finished != null)
                finished();
        }
        );

        // The game-over and win handlers are registered at once, before the map init callback
        // runs.
        EventDispatcher.AddEventListener<GameOverStatus>("OnGameOver", new System.Action<GameOverStatus>(GameOver));
        EventDispatcher.AddEventListener("OnWin", new System.Action(GameClear));
    }

    private void GameOver(GameOverStatus status)
    {
        SoundManager.StopAllSound();
        SoundManager.StopAllMusic();
        SoundManager.PlaySound(SoundName.Sound_Die);

        gameState = GameState.GameOver;
        GameManager.Instance.battleManager.pointMarkManager.HideMark();
    }

    private void GameClear()
    {
        SoundManager.StopAllSound();
        SoundManager.StopAllMusic();
        SoundManager.PlaySound(SoundName.Sound_MoveGoal);

        var curMission = GameManager.Instance.playerManager.curMission;
        // Missions are grouped in tens: missions 1–10 give floor 0, 11–20 give floor 1, and
        // mission 25 gives floor 2.
        var floor = Mathf.Max(0, (curMission - 1) / 10);
        // Below the unlocked floor, the method returns early: no stage advance, no fruit, and
        // gameState is not set to GameOver.
        if (floor < GameManager.Instance.dataInfoManager.playerData.floorUnlock)
        {
            Debug.Log(" < unlock");
            return;
        }

        // The stage only advances when the newest stage is cleared, so replaying an earlier
        // mission leaves it unchanged.
        if (GameManager.Instance.dataInfoManager.playerData.currentStage == curMission)
        {
            GameManager.Instance.dataInfoManager.playerData.currentStage++;
        }

        var history = GameManager.Instance.dataInfoManager.playerData.GetHistory(curMission);
        List<FruitName> eatenFruit = GameManager.Instance.playerManager.GetFruitEat();
        // Scans only when this run ate a kind that is not stored. Example: history {Cherry},
        // eaten {Melon} adds Melon and grants 1 fruit.
        if (eatenFruit.Exists(fruit => !history.FruitEated.Contains(fruit)))
        {
            // If the eaten list has duplicates, the first copy is added to history and later ones
            // fail the Contains check, so each kind grants at most one fruit.
            foreach (var fruit in eatenFruit)
            {
                if (!history.FruitEated.Contains(fruit))
                {
                    history.FruitEated.Add(fruit);
                    GameManager.Instance.dataInfoManager.playerData.AddFruit(1);
                }
            }
        }

        // A win also ends play through the GameOver state.
        gameState = GameState.GameOver;
    }


    public void EndTurn()
    {
        turnCount++;
    }
}
