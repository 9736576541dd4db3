using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Queue of web requests, moved on by Update, which GameManager calls every 0.02 s. A request is
/// sent by the next Update and answered by the first Update that finds it done.
/// </summary>
public static class LoadHelper
{
    private static readonly List<ResourceInfo> m_Requests = new List<ResourceInfo>();
    private static readonly HashSet<ResourceInfo> m_Textures = new HashSet<ResourceInfo>();

    /// <summary>
    /// Queues a request of url. asset gets the request's error (null on success) and the answer: a
    /// Texture2D when texture is set, else a TextAsset; null on failure.
    /// </summary>
    public static void Load(string url, bool texture, System.Action<string, Object> asset)
    {
        ResourceInfo info = new ResourceInfo();
        info.url = url;
        info.asset = asset;
        info.loadState = eLoadState.LOADSTATE_READY;
        info.levelState = eLoadLevelState.Start;
        m_Requests.Add(info);
        if (texture)
            m_Textures.Add(info);
    }

    public static void Update()
    {
        foreach (ResourceInfo info in m_Requests.ToArray())
        {
            if (info.wwwRequest == null)
            {
                info.wwwRequest = new WWW(info.url);
                info.loadState = eLoadState.LOADSTATE_DOING;
                info.levelState = eLoadLevelState.Loading;
                continue;
            }

            if (!info.wwwRequest.isDone)
                continue;

            m_Requests.Remove(info);
            bool texture = m_Textures.Remove(info);
            string error = info.wwwRequest.error;
            if (string.IsNullOrEmpty(error))
                info.obj = texture ? (Object)info.wwwRequest.texture : new TextAsset(info.wwwRequest.text);
            info.loadState = eLoadState.LOADSTATE_COMPLETE;
            info.levelState = eLoadLevelState.Completed;

            // A failing callback is only logged: thrown into GameManager's pump coroutine, it would
            // stop the pump, and no request would be answered again.
            try
            {
                info.asset(string.IsNullOrEmpty(error) ? null : error, info.obj);
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
