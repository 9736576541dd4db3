using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using Mogo.Util;

/// <summary>
/// Holds the player's data and the game config, and loads them for the home screen.
/// </summary>
public class DataInfoManager
{
    /// <summary>
    /// Where the login's loading is. It stays in WaitingServer until a non-silent config load starts.
    /// </summary>
    public enum LoadingState
    {
        WaitingServer,
        LoadingConfig,
        LoadingPlayerData,
        Done
    }

    private const string ConfigResource = "Pacman/GameConfig";
    private const string ConfigUrl = "GameConfig.xml";

    public LoadingState loadingState = LoadingState.WaitingServer;

    public PlayerData playerData;

    /// <summary>
    /// Null until the config has loaded.
    /// </summary>
    public GameConfigData gameConfigData;

    public DataInfoManager()
    {
        playerData = new PlayerData();
    }

    /// <summary>
    /// Loads the config once, from Resources when GameManager.loadXmlLocal is set and from the game
    /// server otherwise, then calls finished. Unless silent, it also raises
    /// "OnDownloadGameConfigProcess" (0..1) and, after finished, "OnDownloadGameConfigFinished".
    /// </summary>
    public void DownloadGameConfigData(Action finished, bool silent)
    {
        if (!silent)
            loadingState = LoadingState.LoadingConfig;

        if (gameConfigData != null)
        {
            ConfigReady(finished, silent);
        }
        else if (GameManager.Instance.loadXmlLocal)
        {
            TextAsset text = Resources.Load(ConfigResource) as TextAsset;
            gameConfigData = ParseConfig(text.text);
            ConfigReady(finished, silent);
        }
        else
        {
            WWWHelper.LoadText(ConfigUrl, 0, data =>
            {
                gameConfigData = ParseConfig(data);
                ConfigReady(finished, silent);
            }, error =>
            {
                Debug.LogError("GameConfig could not be loaded: " + error);
            });
        }
    }

    /// <summary>
    /// Loads the player's profile, calls finished, then raises "OnDownloadPlayerDataFinished".
    /// </summary>
    public void DownloadPlayerData(Action finished)
    {
        loadingState = LoadingState.LoadingPlayerData;
        playerData.LoadData(() =>
        {
            loadingState = LoadingState.Done;
            if (finished != null)
                finished();

            EventDispatcher.TriggerEvent("OnDownloadPlayerDataFinished");
        });
    }

    private static GameConfigData ParseConfig(string xml)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(GameConfigData));
        using (StringReader reader = new StringReader(xml))
        {
            XmlTextReader xmlReader = new XmlTextReader(reader);
            xmlReader.XmlResolver = null;
            return serializer.Deserialize(xmlReader) as GameConfigData;
        }
    }

    private void ConfigReady(Action finished, bool silent)
    {
        if (!silent)
            EventDispatcher.TriggerEvent<float>("OnDownloadGameConfigProcess", 1f);

        if (finished != null)
            finished();

        if (!silent)
            EventDispatcher.TriggerEvent("OnDownloadGameConfigFinished");
    }
}
