/*
 * Plain record for one asset load: source path and URL, priority and completion callback, plus the
 * load state, result, progress, error count and pending request.
 */
using UnityEngine;

public class ResourceInfo
{
    public string interim;
    public string originPath;
    public string url;
    public ThreadPriority priority;
    public System.Action<string, Object> asset;

    public eLoadState loadState;
    public Object obj;
    public float progress;
    public byte byErrorCount;

    public eLoadLevelState levelState;
    public WWW wwwRequest;
    public AssetBundleCreateRequest abcRequest;
}
