// Stand-in for the UniWebView in-app browser plug-in, kept plain: Load fetches the url through WWW
// and raises OnLoadComplete with the outcome; Show and Hide keep whether the page is on screen,
// which the host can print; the other events are declared as the game subscribes to them.
using System.Collections.Generic;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate bool WebViewShouldCloseDelegate(UniWebView webView);
    public delegate void EvalJavaScriptFinishedDelegate(UniWebView webView, string result);
    public delegate UniWebViewEdgeInsets InsetsForScreenOrientationDelegate(UniWebView webView, UniWebViewOrientation orientation);

    public event LoadCompleteDelegate OnLoadComplete;
    public event ReceivedMessageDelegate OnReceivedMessage;
    public event WebViewShouldCloseDelegate OnWebViewShouldClose;
    public event EvalJavaScriptFinishedDelegate OnEvalJavaScriptFinished;
    public event InsetsForScreenOrientationDelegate InsetsForScreenOreitation;

    private static readonly List<UniWebView> s_Shown = new List<UniWebView>();

    public string url;

    /// <summary>The text of the page last loaded.</summary>
    public string page { get; private set; }

    /// <summary>The web views on screen, for the host to print.</summary>
    public static UniWebView[] Shown
    {
        get
        {
            s_Shown.RemoveAll(w => w == null || !w.isActiveAndEnabled);
            return s_Shown.ToArray();
        }
    }

    public void Load()
    {
        WWW www = new WWW(url);
        System.Action poll = null;
        poll = () =>
        {
            if (this == null)
            {
                Engine.LateTick -= poll;
                return;
            }
            if (!www.isDone)
                return;
            Engine.LateTick -= poll;
            page = www.error == null ? www.text : null;
            if (OnLoadComplete != null)
                OnLoadComplete(this, www.error == null, www.error);
        };
        Engine.LateTick += poll;
    }

    public void Show()
    {
        if (InsetsForScreenOreitation != null)
            InsetsForScreenOreitation(this, UniWebViewOrientation.Portrait);
        if (!s_Shown.Contains(this))
            s_Shown.Add(this);
    }

    public void Hide() { s_Shown.Remove(this); }

    /// <summary>No script runs; the result is empty.</summary>
    public void EvaluatingJavaScript(string javaScript)
    {
        if (OnEvalJavaScriptFinished != null)
            OnEvalJavaScriptFinished(this, string.Empty);
    }

    private void OnDestroy() { s_Shown.Remove(this); }
}

public struct UniWebViewEdgeInsets
{
    public int top;
    public int left;
    public int bottom;
    public int right;

    public UniWebViewEdgeInsets(int top, int left, int bottom, int right)
    {
        this.top = top;
        this.left = left;
        this.bottom = bottom;
        this.right = right;
    }
}

/// <summary>A "uniwebview://path?key=value" address sent by a page.</summary>
public class UniWebViewMessage
{
    public string rawMessage { get; private set; }
    public string path { get; private set; }
}

public static class UniWebViewHelper
{
    public static int screenWidth { get { return Screen.width; } }
    public static int screenHeight { get { return Screen.height; } }
}
