using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using CloudSync;

/// <summary>
/// Cloud save of the player's data in a dataset of this device's identity on the sync service.
/// </summary>
public class CognitorManager : MonoBehaviour
{
    private const string Dataset = "PlayerData";
    private const string FacebookProvider = "facebook";

    /// <summary>
    /// True while a save is under way.
    /// </summary>
    public static bool saving;

    private SyncClient m_Client;

    public void Init()
    {
        m_Client = new SyncClient();
    }

    /// <summary>
    /// Pushes every persisted field, the same set PlayerData keeps in PlayerPrefs.
    /// </summary>
    public void SavePlayerInfo(PlayerData data, Action done)
    {
        Dictionary<string, string> records = new Dictionary<string, string>();
        records["id"] = data.id;
        records["accountType"] = ((int)data.accountType).ToString(CultureInfo.InvariantCulture);
        records["currentStage"] = data.currentStage.ToString(CultureInfo.InvariantCulture);
        records["heartCount"] = data.heartCount.ToString(CultureInfo.InvariantCulture);
        records["lollipopCount"] = data.lollipopCount.ToString(CultureInfo.InvariantCulture);
        records["fruitCount"] = data.fruitCount.ToString(CultureInfo.InvariantCulture);
        records["lastTimeAddHeart"] = data.lastTimeAddHeart.ToString("o", CultureInfo.InvariantCulture);
        records["floorUnlock"] = data.floorUnlock.ToString(CultureInfo.InvariantCulture);
        records["items"] = data.ItemToString();
        records["battleHistory"] = data.BattleHistoryToString();

        saving = true;
        m_Client.Save(Dataset, records, () =>
        {
            saving = false;
            if (done != null)
                done();
        });
    }

    /// <summary>
    /// Fills data from the stored dataset, or makes a new profile when nothing is stored, then
    /// calls done.
    /// </summary>
    public void LoadPlayerInfo(PlayerData data, Action done)
    {
        m_Client.Load(Dataset, records =>
        {
            if (records.Count == 0)
            {
                data.CreateNew();
            }
            else
            {
                data.id = records["id"];
                data.accountType = (AccountType)int.Parse(records["accountType"], CultureInfo.InvariantCulture);
                data.currentStage = int.Parse(records["currentStage"], CultureInfo.InvariantCulture);
                data.heartCount = int.Parse(records["heartCount"], CultureInfo.InvariantCulture);
                data.lollipopCount = int.Parse(records["lollipopCount"], CultureInfo.InvariantCulture);
                data.fruitCount = int.Parse(records["fruitCount"], CultureInfo.InvariantCulture);
                data.lastTimeAddHeart = DateTime.Parse(records["lastTimeAddHeart"], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                data.floorUnlock = int.Parse(records["floorUnlock"], CultureInfo.InvariantCulture);
                data.InitItem(records["items"]);
                data.InitBattleHistory(records["battleHistory"]);
            }

            done();
        });
    }

    /// <summary>
    /// Links the Facebook login, by its access token, to this device's identity.
    /// </summary>
    public void SyncFacebook(string token)
    {
        m_Client.AddLogin(FacebookProvider, token, null);
    }

    public bool LoginedFacebook()
    {
        return m_Client.HasLogin(FacebookProvider);
    }
}
