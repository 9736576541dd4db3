/*
 * Holds one player's progress: hearts, lollipops, fruit, floor unlock, battle items and per-stage
 * history. It persists this to PlayerPrefs or through cognitorManager, depending on
 * GameManager.useCognito. Load picks the path and sets m_Loaded once it finishes, and Save does
 * nothing before that. Hearts regenerate over time from lastTimeAddHeart with a cap of 5, and the
 * shop methods trade lollipops or fruit for hearts, items and floor unlocks. Items and history are
 * stored as delimited strings built and parsed by the methods at the end.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class PlayerData
{
    public string id;
    public AccountType accountType;
    public int currentStage;

    public int heartCount;
    public int lollipopCount;
    public int fruitCount;
    public DateTime lastTimeAddHeart;

    public int floorUnlock;

    /// <summary>
    /// Cached settings; each Set method writes the matching PlayerPrefs key at once, and SaveLocal
    /// does not store them.
    /// </summary>
    private bool setting_Sound;
    private bool setting_Music;
    private bool setting_Pushnotification;

    //Item
    private Dictionary<BattleItem, int> m_Items;
    //History
    private Dictionary<int, MissionHistory> m_BattleHistory;

    /// <summary>
    /// Stays false until a load path completes, so an early Save cannot overwrite stored data with
    /// unloaded values.
    /// </summary>
    private bool m_Loaded = false;

    public PlayerData()
    {
    }

    public void LoadData(Action finished)
    {
        Load(finished);
    }

    /// <summary>
    /// A miss creates and stores an empty history, so merely reading a stage adds it to what
    /// BattleHistoryToString writes.
    /// </summary>
    public MissionHistory GetHistory(int stage)
    {
        MissionHistory missionHistory = null;
        if (!m_BattleHistory.TryGetValue(stage, out missionHistory))
        {
            missionHistory = new MissionHistory();
            m_BattleHistory[stage] = missionHistory;
        }

        return missionHistory;
    }

    public Dictionary<BattleItem, int> GetItems()
    {
        return m_Items;
    }

    /// <summary>
    /// Throws KeyNotFoundException when the item has no entry, as happens after InitItem with data
    /// lacking it.
    /// </summary>
    public int GetItemAmount(BattleItem item)
    {
        return m_Items[item];
    }

    /// <summary>
    /// Credits every whole recovery interval since lastTimeAddHeart and advances it by those
    /// intervals, keeping the partial remainder. Example with 300 s recovery: last 12:00:00 and now
    /// 12:11:40 give 700 s, so heartAdd is 2 and lastTimeAddHeart becomes 12:10:00. The next heart
    /// is then due at 12:15:00, leaving minute 3, second 20. If AddHeart reaches the cap, it resets
    /// lastTimeAddHeart to now, so the countdown restarts at a full interval.
    /// </summary>
    public void GetTimerLeft(out int minute, out int second, out int heartAdd)
    {
        int recoverySeconds = GameManager.Instance.dataInfoManager.gameConfigData.LifeRecoveryTime;

        TimeSpan different = DateTime.Now - lastTimeAddHeart;
        heartAdd = (int)(different.TotalSeconds / recoverySeconds);
        if (heartAdd > 0)
        {
            int offsetSecond = heartAdd * recoverySeconds;
            lastTimeAddHeart = lastTimeAddHeart.AddSeconds(offsetSecond);
            AddHeart(heartAdd);
        }

        DateTime compareTime = lastTimeAddHeart.AddSeconds(recoverySeconds);
        TimeSpan next = compareTime - DateTime.Now;

        minute = next.Minutes;
        second = next.Seconds;
    }

    /// <summary>
    /// Reading also sets the flag, so only the first call on a device returns true.
    /// </summary>
    public bool IsFirstLogin()
    {
        int value = PlayerPrefs.GetInt("FirstLogin", 0);
        PlayerPrefs.SetInt("FirstLogin", 1);
        return value == 0;
    }

    public bool GetIDFromLocal()
    {
        id = PlayerPrefs.GetString("idUser", string.Empty);

        return !string.IsNullOrEmpty(id);
    }


    public void SetAccount(AccountType type, string _id)
    {
        this.accountType = type;
        this.id = _id;
    }

    /// <summary>
    /// The Cognito path passes no completion callback, so the caller is not told when saving ends.
    /// </summary>
    public void Save()
    {
        if (!m_Loaded)
            return;

        if (!GameManager.Instance.useCognito)
        {
            SaveLocal();
        }
        else
        {
            GameManager.Instance.cognitorManager.SavePlayerInfo(this, null);
        }
    }

    public void Load(Action finished)
    {
        if (!GameManager.Instance.useCognito)
        {
            LoadLocal(finished);
        }
        else
        {
            LoadCognito(finished);
        }
    }

    /// <summary>
    /// finished runs before m_Loaded is set, so a Save made inside the callback is skipped.
    /// </summary>
    private void LoadLocal(Action finished)
    {
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("idUser", string.Empty)))
        {
            LoadLocal();
            if (finished != null)
                finished();

            m_Loaded = true;
        }
        else
        {
            // With no stored id, defaults are built and written to PlayerPrefs at once.
            CreateNew();
            SaveLocal();

            if (finished != null)
                finished();
            m_Loaded = true;
        }
    }

    private void LoadCognito(Action finished)
    {
        
            GameManager.Instance.cognitorManager.LoadPlayerInfo(this, () =>
            {
                if (finished != null)
                    finished();

                m_Loaded = true;
            });
        
       

    }

    /// <summary>
    /// Also clamps any count above 5 down to 5, so callers rely on this check to enforce the cap.
    /// </summary>
    public bool ISFullHeart()
    {
        if (heartCount >= 5)
        {
            heartCount = 5;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Flips the cached field, not the stored value; the field is refreshed only by
    /// GetSettingMusic, SetSettingMusic or CreateNew.
    /// </summary>
    public void ToogleSettingMusic()
    {
        SetSettingMusic(!setting_Music);
    }

    public void ToogleSettingSound()
    {
        SetSettingSound(!setting_Sound);
    }

    public void ToogleSettingPush()
    {
        SetSettingPush(!setting_Pushnotification);

    }

    /// <summary>
    /// Defaults to 1, so a setting never written counts as on; any stored value other than 1 reads
    /// as off.
    /// </summary>
    public bool GetSettingMusic()
    {
        int value = PlayerPrefs.GetInt("SettingLocalMusic", 1);
        setting_Music = value == 1 ? true : false;
        return setting_Music;
    }
    public bool GetSettingSound()
    {
        int value = PlayerPrefs.GetInt("SettingLocalSound", 1);
        setting_Sound = value == 1 ? true : false;
        return setting_Sound;
    }

    public bool GetSettingPush()
    {
        int value = PlayerPrefs.GetInt("SettingLocalPush", 1);
        setting_Pushnotification = value == 1 ? true : false;
        return setting_Pushnotification;
    }

    public void SetSettingMusic(bool b)
    {
        setting_Music = b;
        PlayerPrefs.SetInt("SettingLocalMusic", b ? 1 : 0);
    }

    public void SetSettingSound(bool b)
    {
        setting_Sound = b;
        PlayerPrefs.SetInt("SettingLocalSound", b ? 1 : 0);
    }

    public void SetSettingPush(bool b)
    {
        setting_Pushnotification = b;
        PlayerPrefs.SetInt("SettingLocalPush", b ? 1 : 0);
    }

    #region Event

    public void StartMission()
    {

    }

    public void EndMission()
    {

    }

    /// <summary>
    /// Example: 4 hearts plus 3 gives 7, which is clamped to 5, and the recovery clock restarts
    /// from now.
    /// </summary>
    public void AddHeart(int added)
    {
        this.heartCount += added;
        if (ISFullHeart())
        {
            this.heartCount = 5;
            this.lastTimeAddHeart = DateTime.Now;
        }
    }

    public void AddFruit(int added)
    {
        this.fruitCount += added;
    }

    public void AddLollipop(int added)
    {
        this.lollipopCount += added;

    }

    public void ViewAds()
    {
        this.AddHeart(1);
    }

    /// <summary>
    /// When spending from full, the recovery clock starts now, so the first heart comes back one
    /// full interval later; the count never goes below 0.
    /// </summary>
    public void PlayGame()
    {
        if (ISFullHeart())
        {
            this.lastTimeAddHeart = DateTime.Now;
        }

        this.heartCount = Mathf.Max(0, this.heartCount - 1);
    }

    /// <summary>
    /// Costs 30 lollipops for 5 hearts; AddHeart caps at 5, so at 3 hearts only 2 are gained for
    /// the full price.
    /// </summary>
    public bool BuyInHeartShop()
    {
        if (this.lollipopCount >= 30)
        {
            this.AddHeart(5);
            this.lollipopCount -= 30;
            return true;
        }
        return false;
    }

    public void BuyCandyInStore(int value)
    {
        this.lollipopCount += value;
    }

    /// <summary>
    /// On success all fruit is cleared, not just maxfruit of it, and floorUnlock becomes floor.
    /// </summary>
    public bool GetKeyBuyFruit(int floor, int maxfruit)
    {
        if (this.fruitCount >= maxfruit)
        {
            this.fruitCount = 0;
            this.floorUnlock = floor;
            return true;
        }

        return false;
    }


    /// <summary>
    /// Spends exactly maxLollipop lollipops and clears fruit as well.
    /// </summary>
    public bool GetKeyBuyLollipop(int floorIndex, int maxLollipop)
    {
        if (this.lollipopCount >= maxLollipop)
        {
            this.floorUnlock = floorIndex;
            this.lollipopCount -= maxLollipop;
            this.fruitCount = 0;
            return true;
        }
        return false;
    }
    #endregion

    #region BUY ITEM

    /// <summary>
    /// Each item purchase costs 20 lollipops for 3 uses. += reads the entry first, so the item must
    /// already have a key, as CreateNew gives it.
    /// </summary>
    public bool BuyBarrierItem()
    {
        if (this.lollipopCount >= 20)
        {
            this.lollipopCount -= 20;
            m_Items[BattleItem.BarrierJelly] += 3;
            return true;
        }
        return false;
    }

    public bool BuyGummyItem()
    {
        if (this.lollipopCount >= 20)
        {
            this.lollipopCount -= 20;
            m_Items[BattleItem.GummyCandy] += 3;
            return true;
        }
        return false;
    }

    public bool BuyMeringueCookie()
    {
        if (this.lollipopCount >= 20)
        {
            this.lollipopCount -= 20;
            m_Items[BattleItem.MeringueCookie] += 3;
            return true;
        }
        return false;
    }
    #endregion

    /// <summary>
    /// Reads and then writes the entry, so it throws KeyNotFoundException for an item with no key.
    /// </summary>
    public void UseItem(BattleItem item)
    {
        m_Items[item]--;
    }

    #region TimeViewAds

    /// <summary>
    /// With nothing stored, returns 30 minutes ago, so the first check passes whenever the delay is
    /// at most 1800 s. Parse and ToString both use the invariant culture, whatever the device's region.
    /// </summary>
    public DateTime GetLastTimeViewAdsHeart()
    {
        DateTime result = DateTime.Now;
        string last = PlayerPrefs.GetString("Timer_LastViewAdsHeart", string.Empty);

        if (!string.IsNullOrEmpty(last))
        {
            // DateTime.Parse throws FormatException if the stored text is not a valid date.
            result = DateTime.Parse(last, CultureInfo.InvariantCulture);
        }
        else
        {
            result = DateTime.Now.AddMinutes(-30);
        }
        return result;
    }

    /// <summary>
    /// Uses its own key, so the item cooldown runs apart from the heart cooldown; with nothing
    /// stored it also returns 30 minutes ago.
    /// </summary>
    public DateTime GetLastTimeViewAdsItem()
    {
        DateTime result = DateTime.Now;
        string last = PlayerPrefs.GetString("Timer_LastViewAdsItem", string.Empty);

        if (!string.IsNullOrEmpty(last))
        {
            result = DateTime.Parse(last, CultureInfo.InvariantCulture);
        }
        else
        {
            result = DateTime.Now.AddMinutes(-30);
        }

        return result;
    }

    public void SetLastTimeViewAdsHeart()
    {
        PlayerPrefs.SetString("Timer_LastViewAdsHeart", DateTime.Now.ToString(CultureInfo.InvariantCulture));
    }

    public void SetLastTimeViewAdsItem()
    {
        PlayerPrefs.SetString("Timer_LastViewAdsItem", DateTime.Now.ToString(CultureInfo.InvariantCulture));
    }



    /// <summary>
    /// Only checks; the view itself is recorded by SetLastTimeViewAdsHeart. Example with a 600 s
    /// delay: a view 8 minutes ago gives 480 s, below 600, so it returns false.
    /// </summary>
    public bool CheckCanViewAdsHeart()
    {
        DateTime last = GetLastTimeViewAdsHeart();
        TimeSpan time = DateTime.Now - last;

        if (time.TotalSeconds < GameManager.Instance.dataInfoManager.gameConfigData.DelayGetHeartByAds)
        {
            Debug.Log(time.TotalSeconds + " < " + GameManager.Instance.dataInfoManager.gameConfigData.DelayGetHeartByAds);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Runs the same test against DelayGetLollipopByAds, using the item timestamp.
    /// </summary>
    public bool CheckCanViewAdsItem()
    {
        DateTime last = GetLastTimeViewAdsItem();
        TimeSpan time = DateTime.Now - last;

        if (time.TotalSeconds < GameManager.Instance.dataInfoManager.gameConfigData.DelayGetLollipopByAds)
        {
            Debug.Log(time.TotalSeconds + " < " + GameManager.Instance.dataInfoManager.gameConfigData.DelayGetLollipopByAds);
            return false;
        }

        return true;
    }
    #endregion

    #region BlackBox
    /// <summary>
    /// Parses entries of the form key:count separated by '|'. "0:2|1:3|" gives item 0 with 2 and
    /// item 1 with 3, and the empty piece after the final bar is skipped. A repeated key keeps the
    /// last count. Null or empty data leaves an empty dictionary, so later reads of any item throw.
    /// </summary>
    public void InitItem(string data)
    {
        m_Items = new Dictionary<BattleItem, int>();
        if (string.IsNullOrEmpty(data))
        {
            return;
        }

        string[] blocks = data.Split('|');
        foreach (string blockData in blocks)
        {
            if (!string.IsNullOrEmpty(blockData))
            {
                string[] infos = blockData.Split(':');
                var itemName = (BattleItem)(int.Parse(infos[0]));
                m_Items[itemName] = int.Parse(infos[1]);
            }
        }

    }
    /// <summary>
    /// Parses entries of the form stage;fruit,fruit, separated by '|'. "3;0,2,|" gives stage 3 with
    /// fruits 0 and 2, and "3;|" gives stage 3 with none. Only FruitEated is filled in each new
    /// MissionHistory.
    /// </summary>
    public void InitBattleHistory(string data)
    {
        m_BattleHistory = new Dictionary<int, MissionHistory>();
        if (string.IsNullOrEmpty(data))
        {
            return;
        }

        string[] missionDatas = data.Split('|');
        foreach (string missionData in missionDatas)
        {
            if (!string.IsNullOrEmpty(missionData))
            {
                string[] infos = missionData.Split(';');
                int stage = int.Parse(infos[0]);

                string fruitEatedData = infos[1];
                List<FruitName> fruitEateds = new List<FruitName>();
                if (!string.IsNullOrEmpty(fruitEatedData))
                {
                    string[] fr = fruitEatedData.Split(',');
                    foreach (string fe in fr)
                    {
                        if (!string.IsNullOrEmpty(fe))
                        {
                            fruitEateds.Add((FruitName)int.Parse(fe));
                        }
                    }
                }

                MissionHistory history = new MissionHistory();
                history.FruitEated = fruitEateds;

                m_BattleHistory[stage] = history;
            }
        }
    }

    /// <summary>
    /// Writes the inverse of InitItem, with a '|' after every entry, in dictionary order.
    /// </summary>
    public string ItemToString()
    {
        string data = string.Empty;

        foreach (var item in m_Items)
        {
            data += string.Format("{0}:{1}|", (int)item.Key, item.Value);
        }
        return data;
    }

    /// <summary>
    /// Stage 3 with fruits 0 and 2 becomes "3;0,2,|", and an empty list becomes "3;|";
    /// InitBattleHistory can read both.
    /// </summary>
    public string BattleHistoryToString()
    {
        string data = string.Empty;

        foreach (var item in m_BattleHistory)
        {
            string his = string.Empty;

            foreach (var h in item.Value.FruitEated)
            {
                his += (int)h + ",";
            }
            data += string.Format("{0};{1}|", item.Key, his);
        }

        return data;
    }

    /// <summary>
    /// Each item starts with 2 so the item methods find a key. idUser is written from the current
    /// id, which is what LoadLocal(Action) checks on the next load.
    /// </summary>
    public void CreateNew()
    {
        this.currentStage = 1;
        this.heartCount = 5;
        this.lollipopCount = 0;
        this.fruitCount = 0;
        this.floorUnlock = 0;
        this.setting_Music = true;
        this.setting_Sound = true;
        this.setting_Pushnotification = true;
        this.lastTimeAddHeart = DateTime.Now;
        this.m_Items = new Dictionary<BattleItem, int>();
        this.m_Items[BattleItem.BarrierJelly] = 2;
        this.m_Items[BattleItem.GummyCandy] = 2;
        this.m_Items[BattleItem.MeringueCookie] = 2;
        this.m_BattleHistory = new Dictionary<int, MissionHistory>();

        PlayerPrefs.SetString("idUser", id);
    }


    /// <summary>
    /// Settings are not stored here; their Set methods already wrote them.
    /// </summary>
    private void SaveLocal()
    {
        PlayerPrefs.SetString("idUser", this.id);
        PlayerPrefs.SetInt("accountType", (int)this.accountType);
        PlayerPrefs.SetInt("CurrentStage", this.currentStage);
        PlayerPrefs.SetInt("heartCount", this.heartCount);
        PlayerPrefs.SetInt("LollipopCount", this.lollipopCount);
        PlayerPrefs.SetInt("FruitCount", this.fruitCount);
        PlayerPrefs.SetString("lastTimeAddHeart", lastTimeAddHeart.ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.SetInt("FloorUnlock", floorUnlock);
        PlayerPrefs.SetString("Items", ItemToString());
        PlayerPrefs.SetString("BattleHistory", BattleHistoryToString());
    }

    /// <summary>
    /// lastTimeAddHeart is parsed with the invariant culture, matching ToString in SaveLocal.
    /// </summary>
    private void LoadLocal()
    {

        // Does not set m_Loaded; the calling LoadLocal(Action) does that after its callback.
        // Missing integer keys read as 0.
        this.id = PlayerPrefs.GetString("idUser");
        this.accountType = (AccountType)PlayerPrefs.GetInt("accountType");
        this.currentStage = PlayerPrefs.GetInt("CurrentStage");
        this.heartCount = PlayerPrefs.GetInt("heartCount");
        this.lollipopCount = PlayerPrefs.GetInt("LollipopCount");
        this.fruitCount = PlayerPrefs.GetInt("FruitCount");
        this.lastTimeAddHeart = DateTime.Parse(PlayerPrefs.GetString("lastTimeAddHeart"), CultureInfo.InvariantCulture);
        this.floorUnlock = PlayerPrefs.GetInt("FloorUnlock", 0);

        this.InitItem(PlayerPrefs.GetString("Items"));
        this.InitBattleHistory(PlayerPrefs.GetString("BattleHistory"));
    }
    #endregion
}
