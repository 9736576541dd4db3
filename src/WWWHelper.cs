using System;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Requests to the game server, sent through LoadHelper. Relative urls are resolved against
/// ServerUrl.
/// </summary>
public static class WWWHelper
{
    /// <summary>
    /// The game server's address, ending in '/': the setting GAME_SERVER_URL, by default the
    /// Server folder of the game's data.
    /// </summary>
    public static string ServerUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL")
        ?? "file://" + Application.dataPath + "/Server/";

    /// <summary>
    /// Answers whether the game server answers.
    /// </summary>
    public static void CheckInternet(Action<bool> finished)
    {
        CheckPage("ping.txt", finished);
    }

    /// <summary>
    /// Answers the "new" flag of the server's information.json; false when it can't be read.
    /// </summary>
    public static void CheckNewInfomation(Action<bool> finished)
    {
        LoadText("information.json", 0, text =>
        {
            bool isNew = false;
            try
            {
                isNew = JSON.Parse(text)["new"].AsBool;
            }
            catch (Exception)
            {
            }
            finished(isNew);
        }, error => finished(false));
    }

    /// <summary>
    /// Answers whether the page answers.
    /// </summary>
    public static void CheckPage(string url, Action<bool> finished)
    {
        LoadHelper.Load(Resolve(url), false, (error, obj) => finished(error == null));
    }

    /// <summary>
    /// On failure calls failed, or when there is none, only logs the error: a null text would let
    /// the caller keep data from an earlier load.
    /// </summary>
    public static void LoadText(string url, int version, Action<string> loaded, Action<string> failed = null)
    {
        LoadHelper.Load(Versioned(url, version), false, (error, obj) =>
        {
            if (error == null)
                loaded(((TextAsset)obj).text);
            else if (failed != null)
                failed(error);
            else
                Debug.LogError("Can't load " + url + ": " + error);
        });
    }

    /// <summary>
    /// On failure calls failed, or when there is none, loaded(null), so a caller counting its
    /// textures still finishes.
    /// </summary>
    public static void LoadTexture(string url, int version, Action<Texture2D> loaded, Action<string> failed = null)
    {
        LoadHelper.Load(Versioned(url, version), true, (error, obj) =>
        {
            if (error == null)
                loaded(obj as Texture2D);
            else if (failed != null)
                failed(error);
            else
            {
                Debug.LogError("Can't load " + url + ": " + error);
                loaded(null);
            }
        });
    }

    private static string Resolve(string url)
    {
        return new Uri(new Uri(ServerUrl), url).AbsoluteUri;
    }

    /// <summary>
    /// The version goes with the request as a query, so a new version is not answered from a cache.
    /// </summary>
    private static string Versioned(string url, int version)
    {
        string resolved = Resolve(url);
        return resolved + (resolved.Contains("?") ? "&" : "?") + "v=" + version;
    }
}
