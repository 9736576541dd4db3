/*
 * Runs the in-battle screen. Start resets the game-over state, builds the HUD and asks GameManager
 * to start the battle; the item buttons, map images, fruit slider and mission conditions are built
 * only inside that callback. Eat, game-over and win events arrive through EventDispatcher string
 * keys. Each eat handler updates player counters, decrements the matching mission condition and
 * raises OnUpdateCondition. Game over and win both record the state and the time, then check the
 * network. Only once connected is the result screen scheduled after a minimum delay; a failed
 * check shows an error whose click retries the check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mogo.Util;

public class GamePlayUI : UIBase
{
    /// <summary>
    /// Set in Start and cleared in OnDestroy, so it is null outside the screen's lifetime.
    /// </summary>
    public static GamePlayUI Instance;

    public Image stage;
    public Image headerImg;
    public Image footerImg;
    /// <summary>
    /// Indexed by (int)BattleItem - 1, so item value 1 maps to element 0; ItemImageLock is parallel
    /// and is used when the player owns none of that item.
    /// </summary>
    public Sprite[] ItemImage;
    public Sprite[] ItemImageLock;

    public Text txtGhostCount;

    public SliderFruitManager sliderfruit;

    public Transform battleItemRoot;

    public Image background;

    public Transform[] conditionRoot;
    /// <summary>
    /// Each entry pairs a condition type with its UI. InitCondition moves the templates the stage
    /// needs into successive conditionRoot slots, and UpdateCondition decrements the first entry
    /// whose type matches.
    /// </summary>
    public ConditionTemp[] conditionTemp;
    /// <summary>
    /// Raised after every condition update attempt, even when no template matched the type.
    /// </summary>
    public static event System.Action OnUpdateCondition;


    /// <summary>
    /// Filled asynchronously by CreateItemButton's load callback; RefreshItem reads it with the
    /// indexer.
    /// </summary>
    private Dictionary<BattleItem, BattleItemSlot> m_ItemSlots;
    private StageContainer m_StageContainer;

    private GameOverState m_GameOverState = GameOverState.None;
    private GameOverStatus m_GameOverStatus;
    /// <summary>
    /// Time.time at the game-over or win event. The result delay is measured from here, not from
    /// when the network check ends, and a retried check keeps this original value.
    /// </summary>
    private float timerStartCheckInternet;

    private static System.Action<GameObject> gb; 
    protected override void Start()
    {
        Instance = this;
        base.Start();

        m_GameOverState = GameOverState.None;

        SoundManager.StopAllMusic();
        Init();
        Show();
        // Created before StartBattle so the item-button load callbacks have a dictionary to write
        // into.
        m_ItemSlots = new Dictionary<BattleItem, BattleItemSlot>();
        txtGhostCount.text = "0";
        GameManager.Instance.uiManager.CreateHUDManager(transform, null);

        // The two catch blocks cover both failure points: the outer one catches exceptions thrown
        // while StartBattle itself runs, and the inner one catches those raised in the battle
        // callback. Either way the battle is exited and one heart is given back.
        try
        {

            GameManager.Instance.StartBattle(() =>
            {
                //battle
                try
                {
                    CreateBattleItem();
                    LoadImage();
                    // The stage container must be fetched before the slider and InitCondition,
                    // which both read it.
                    m_StageContainer = GameManager.Instance.playerManager.GetCurStagePlaying();
                    sliderfruit.Create(m_StageContainer.MaxFruit);
                    sliderfruit.SetValue(0);
                    InitCondition();

                    //GA LogScreen
                    int currentMission = GameManager.Instance.playerManager.curMission;
                    // Converts the running mission number into a stage and a mission within that
                    // stage, ten missions per stage. Mission 20 gives stage 2, mission 10 (20 % 10
                    // is 0, which is remapped to 10); mission 21 gives stage 3, mission 1.
                    int stageGA = ((currentMission - 1) / 10) + 1;
                    int missionGA = currentMission % 10;
                    if (missionGA == 0)
                    {
                        missionGA = 10;
                    }
                    GAManager.Instance.LogScreen(string.Format(SceneNameLog.Play, stageGA, missionGA));
                }
                catch
                {
                    GameManager.Instance.ExitBattle();

                    GameManager.Instance.dataInfoManager.playerData.AddHeart(1);

                    Debug.Log("[***] createbattle error");

                }
            });
        }
        catch
        {
            GameManager.Instance.ExitBattle();

            GameManager.Instance.dataInfoManager.playerData.AddHeart(1);

            Debug.Log("[***] StartBattle error");
        }
    }

    public virtual void FadeIn()
    {
        // -1 sets every bit of the mask, so the camera renders all layers before the scene fade
        // starts.
        Camera.main.cullingMask = -1;
        if (GameManager.Instance != null)
        {
            GameManager.Instance.sceneManager.FadeIn();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Instance = null;
    }
    /// <summary>
    /// AddListeners and RemoveListeners must name the same event keys and handler methods, so that
    /// removal detaches exactly what was attached.
    /// </summary>
    public override void AddListeners()
    {
        base.AddListeners();
        EventDispatcher.AddEventListener("OnEatCookie", OnPacmanEatCookie);
        EventDispatcher.AddEventListener("OnEatPowerCookie", OnPacmanEatPowerCookie);
        EventDispatcher.AddEventListener("OnEatGhost", OnEatGhost);
        EventDispatcher.AddEventListener<FruitName, FruitSpecial>("EatFruit", OnEatFruit);

        EventDispatcher.AddEventListener<GameOverStatus>("OnGameOver", GameOver);

        EventDispatcher.AddEventListener("OnWin", GameClear);
    }
    public override void RemoveListeners()
    {
        base.RemoveListeners();
        EventDispatcher.RemoveEventListener("OnEatCookie", OnPacmanEatCookie);
        EventDispatcher.RemoveEventListener("OnEatPowerCookie", OnPacmanEatPowerCookie);
        EventDispatcher.RemoveEventListener("OnEatGhost", OnEatGhost);
        EventDispatcher.RemoveEventListener<FruitName, FruitSpecial>("EatFruit", OnEatFruit);

        EventDispatcher.RemoveEventListener<GameOverStatus>("OnGameOver", GameOver);

        EventDispatcher.RemoveEventListener("OnWin", GameClear);
    }

    /// <summary>
    /// Precondition: the item's slot must already exist in m_ItemSlots, because the dictionary
    /// indexer throws KeyNotFoundException otherwise.
    /// </summary>
    public void RefreshItem(BattleItem item)
    {
        m_ItemSlots[item].UpdateAmount();
    }

    /// <summary>
    /// The click sound plays even when the settings panel is refused, which happens after game over
    /// or while the barrier jelly item UI is showing.
    /// </summary>
    public void OnButtonSetting_Click()
    {
        SoundManager.PlaySound(SoundName.Sound_CommonButton);
        if (GameManager.Instance.IsGameOver())
        {
            return;
        }
        if (GameManager.Instance.uiManager.container.useBarrierJellyItemUI != null && GameManager.Instance.uiManager.container.useBarrierJellyItemUI.IsShowing())
        {
            return;
        }
        GameManager.Instance.uiManager.ShowBattleSetting(transform);
    }

    private void OnPacmanEatCookie()
    {
        SoundManager.PlaySound(SoundName.Sound_EatCookie);
        GameManager.Instance.playerManager.AddCookieEat(1);
        UpdateCondition(MissionConditionType.Cookie);
    }

    private void OnPacmanEatPowerCookie()
    {
        GameManager.Instance.playerManager.AddPowerCookieEat(1);
        UpdateCondition(MissionConditionType.PowerCookie);
    }

    /// <summary>
    /// Increments and displays the ghost count and decrements the ghost condition. It stops the
    /// Sound_GhostIjike loop once GetGhostActive reports zero or fewer, then plays a particle burst
    /// beside the counter, textured with the GhostIjike sprite.
    /// </summary>
    private void OnEatGhost()
    {
        SoundManager.PlaySound(SoundName.Sound_EatGhost);
        GameManager.Instance.playerManager.ghostEated++;
        txtGhostCount.text = GameManager.Instance.playerManager.ghostEated.ToString();
        UpdateCondition(MissionConditionType.Ghost);
        if (GameManager.Instance.battleManager.enemyManager.GetGhostActive() <= 0)
        {
            SoundManager.StopSoundLoop(SoundName.Sound_GhostIjike);
        }

        EffectManager.Play("Prefabs/Effect/FX_Cookie", txtGhostCount.transform.parent, new Vector3(-17.5f, -1, 0), false, false, (go)=>
        {
            var particle = go.transform.GetChild(0).GetComponent<ParticleSystem>();
            Renderer r = particle.GetComponent<Renderer>();
            particle.startSize = 1.13f;
            r.material.SetTexture("_MainTex", SpriteConstant.Instance.GhostIjike.texture);
        });
    }

    /// <summary>
    /// The slider takes the Count of the collection from GetFruitEat after this fruit is added. A
    /// non-Normal fruit sets its playerManager flag and decrements its own condition. Every fruit
    /// except Gift then also decrements the Fruit condition, so a special Banana counts for both
    /// Banana and Fruit, while a Gift counts only for Gift.
    /// </summary>
    private void OnEatFruit(FruitName fname, FruitSpecial fruitSpecial)
    {
        GameManager.Instance.playerManager.AddFruitEat(fname, 1);
        sliderfruit.SetValue(GameManager.Instance.playerManager.GetFruitEat().Count);
        SoundManager.PlaySound(SoundName.Sound_EatFruit);
        if (fruitSpecial != FruitSpecial.Normal)
        {
            switch (fname)
            {
                case FruitName.Gift:
                    GameManager.Instance.playerManager.eatWrappingFruit = true;
                    UpdateCondition(MissionConditionType.Gift);
                    break;
                case FruitName.Banana:
                    GameManager.Instance.playerManager.eatInvisibleFruit = true;
                    UpdateCondition(MissionConditionType.Banana);
                    break;
                case FruitName.Melon:
                    GameManager.Instance.playerManager.eatCounttingFruit = true;
                    UpdateCondition(MissionConditionType.Melon);
                    break;
                case FruitName.Mouse:
                    GameManager.Instance.playerManager.eatMouseFruit = true;
                    UpdateCondition(MissionConditionType.MouseFruit);
                    break;
            }
        }

        if (fname != FruitName.Gift)
        {
            UpdateCondition(MissionConditionType.Fruit);
            // The burst is textured with whatever sprite the slider's sibling Image currently
            // shows.
            var imgFruit = sliderfruit.transform.parent.FindChild("Image").GetComponent<Image>();
            EffectManager.Play("Prefabs/Effect/FX_Cookie", imgFruit.transform, Vector3.zero, false, false, (go) =>
            {
                var particle = go.transform.GetChild(0).GetComponent<ParticleSystem>();
                Renderer r = particle.GetComponent<Renderer>();
                particle.startSize = 1.2f;
                r.material.SetTexture("_MainTex", imgFruit.sprite.texture);
            });
        }
    }

    /// <summary>
    /// Loss and win share the network check; only a loss keeps the status for the game-over screen.
    /// </summary>
    private void GameOver(GameOverStatus status)
    {
        m_GameOverState = GameOverState.Lose;
        m_GameOverStatus = status;
        timerStartCheckInternet = Time.time;
        CheckInternet();
    }
    private void GameClear()
    {
        m_GameOverState = GameOverState.Win;
        timerStartCheckInternet = Time.time;
        CheckInternet();
    }

    /// <summary>
    /// Only the first template with a matching type is decremented; the loop stops there.
    /// </summary>
    private void UpdateCondition(MissionConditionType type)
    {
        foreach (var cond in conditionTemp)
        {
            if (cond.type == type)
            {
                cond.ui.Decrease();
                break;
            }
        }
        if (OnUpdateCondition != null)
        {
            OnUpdateCondition();
        }
    }

    private void InitCondition()
    {
        // currentRoot advances only when a template matched, so stage conditions without a
        // template leave no empty root. conditionRoot needs at least as many slots as there are
        // matched conditions.
        if (m_StageContainer.ConditionContainer != null)
        {
            int currentRoot = 0;
            for (int i = 0; i < m_StageContainer.ConditionContainer.Length; i++)
            {
                var condition = m_StageContainer.ConditionContainer[i];
                foreach (var cond in conditionTemp)
                {
                    if (cond.type == condition.GetMissionType())
                    {
                        cond.ui.transform.SetParent(conditionRoot[currentRoot], false);
                        cond.ui.transform.localPosition = Vector3.zero;
                        cond.ui.SetValue(condition.Amount);
                        currentRoot++;
                        break;
                    }
                }
            }

            // The ghost counter is shown only on maps that list power cookie positions, and this
            // toggle runs only when the stage has a ConditionContainer.
            var map = GameManager.Instance.battleManager.mapManager.GetMapData();
            if(map != null && map.PowerCookiePos!= null && map.PowerCookiePos.Count > 0)
                  {
                txtGhostCount.transform.parent.gameObject.SetActive(true);
            }else{
                txtGhostCount.transform.parent.gameObject.SetActive(false);
            }
        }

    }


    /// <summary>
    /// Creates one button per entry returned by GetItems, including items with a zero amount, which
    /// get the locked sprite.
    /// </summary>
    private void CreateBattleItem()
    {
        Dictionary<BattleItem, int> playerItems = GameManager.Instance.dataInfoManager.playerData.GetItems();
        foreach (KeyValuePair<BattleItem, int> item in playerItems)
        {
            CreateItemButton(item.Key, item.Value);
        }
    }

    private void CreateItemButton(BattleItem item, int amount)
    {
        // The slot is configured and registered when the prefab load callback runs, not when this
        // method returns.
        LoaderHelper.CreateObject("UI/btnBattleItemUI", delegate(GameObject go)
        {
            go.transform.SetParent(battleItemRoot, false);
            BattleItemSlot itemSlot = go.GetComponent<BattleItemSlot>();
            Sprite spriteBg = ItemImage[(int)item - 1];
            if (amount <= 0)
            {
                spriteBg = ItemImageLock[(int)item - 1];
            }
            itemSlot.SetItem(item, amount, spriteBg);
            m_ItemSlots[item] = itemSlot;
        });
    }

    /// <summary>
    /// Waits the computed delay, then opens the game-over screen and passes it the recorded status.
    /// </summary>
    private IEnumerator GameOverDelay(float time, GameOverStatus status)
    {
        yield return new WaitForSeconds(time);
        GameManager.Instance.uiManager.ShowStageGameOver(transform, delegate(StageGameOverUI ui)
        {
            ui.SetStatus(status);
        });
    }

    private IEnumerator GameClearDelay(float time)
    {
        yield return new WaitForSeconds(time);
        GameManager.Instance.uiManager.ShowStageClear(transform, null);
    }

    private void LoadImage()
    {
        var map = GameManager.Instance.battleManager.mapManager.GetMapData();
        // Each sprite spans the whole texture and has a centred pivot.
        background.sprite = Sprite.Create(map.backgroundImg, new Rect(0, 0, map.backgroundImg.width, map.backgroundImg.height), new Vector2(0.5f, 0.5f));

        stage.sprite = Sprite.Create(map.tittleImg, new Rect(0, 0, map.tittleImg.width, map.tittleImg.height), new Vector2(0.5f, 0.5f));
        // The title is shifted vertically by tittleOffset and then resized to its texture's native
        // size.
        stage.rectTransform.anchoredPosition = new Vector2(0, map.tittleOffset);
        stage.SetNativeSize();

        // A map without a header or footer texture hides that image instead of keeping the
        // previous sprite.
        if (map.headerImg != null)
        {
            headerImg.sprite = Sprite.Create(map.headerImg, new Rect(0, 0, map.headerImg.width, map.headerImg.height), new Vector2(0.5f, 0.5f));
        }
        else
        {
            headerImg.gameObject.SetActive(false);
        }
        if (map.footerImg != null)
        {
            footerImg.sprite = Sprite.Create(map.footerImg, new Rect(0, 0, map.footerImg.width, map.footerImg.height), new Vector2(0.5f, 0.5f));
        }
        else
        {
            footerImg.gameObject.SetActive(false);
        }
    }

    private void CheckInternet()
    {
        WWWHelper.CheckInternet((connected) =>
            {
                if (connected)
                {
                    OnConectedInternet();
                }
                else
                {
                    OnNotConnect();
                }
            });
    }

    /// <summary>
    /// Pads the result so it appears at least 1.9 s after a loss or 1.8 s after a win. A check that
    /// took 0.5 s on a loss waits 1.4 s; one that took 3 s waits 0. EndMission runs immediately on
    /// a loss, before the delayed screen opens. With state None, nothing is scheduled.
    /// </summary>
    private void OnConectedInternet()
    {
        GameManager.Instance.uiManager.HideLoading(null);
        float timeDelay = 0;
        float timePassed = Time.time - timerStartCheckInternet;


        if (m_GameOverState == GameOverState.Lose)
        {
            timeDelay = Mathf.Max(0, 1.9f - timePassed);
            StartCoroutine(GameOverDelay(timeDelay, m_GameOverStatus));
            GameManager.Instance.dataInfoManager.playerData.EndMission();
        }
        else if (m_GameOverState == GameOverState.Win)
        {
            timeDelay = Mathf.Max(0, 1.8f - timePassed);
            StartCoroutine(GameClearDelay(timeDelay));
        }
    }

    /// <summary>
    /// On the error screen, a click shows loading and repeats CheckInternet. The handler then
    /// clears OnClick so the error UI does not run it again, and a second failure shows the error
    /// screen anew.
    /// </summary>
    private void OnNotConnect()
    {
        GameManager.Instance.uiManager.HideLoading(()=>
        {
            GameManager.Instance.uiManager.ShowErrorUI(transform, (obj) => {
                obj.OnClick += () => {
                    GameManager.Instance.uiManager.ShowLoadingUI(transform.root, null);
                    CheckInternet();
                    obj.OnClick = null;
                };
            });
        });
    }

    /// <summary>
    /// Stays None until a game-over or win event; OnConectedInternet acts only on Win or Lose.
    /// </summary>
    public enum GameOverState
    {
        None,
        Win,
        Lose
    }

    /// <summary>
    /// Serializable so the type and UI pairs can be set in the inspector.
    /// </summary>
    [System.Serializable]
    public struct ConditionTemp
    {
        public MissionConditionType type;
        public ConditionUI ui;
    }
}
