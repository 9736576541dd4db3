/*
 * Hosts a UniWebView component to display a page by URL. OpenURL reuses the component on this
 * object or adds one and attaches its handlers, then loads the URL. OnLoadComplete shows the view
 * on success and always force-hides the loading overlay. A "close" message from the page or the
 * back button removes the handlers, destroys the component and hides the panel, so the next
 * OpenURL starts fresh.
 */
using UnityEngine;
using UnityEngine.UI;
public class WebViewSettingUI : UIBase
{
    public Text lblHeader;
    private UniWebView _webView;

	public void SetHeader(string s)
	{
		lblHeader.text = s;
	}

    public void OpenURL(string url)
    {
        // Handlers are attached only when the component is newly added, so repeated calls do not
        // attach them twice.
        _webView = GetComponent<UniWebView>();

        if (_webView == null)
        {
            _webView = gameObject.AddComponent<UniWebView>();
            _webView.OnReceivedMessage += OnReceivedMessage;
            _webView.OnLoadComplete += OnLoadComplete;

            _webView.OnWebViewShouldClose += OnWebViewShouldClose;
            _webView.OnEvalJavaScriptFinished += OnEvalJavaScriptFinished;
            _webView.InsetsForScreenOreitation += InsetsForScreenOreitation;
        }

        _webView.url = url;

        _webView.Load();
    }

    private void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
    {
        if (success)
        {
            // Just show the webview.
            webView.Show();
        }
        else
        {
            // Something wrong here.
            Debug.Log("Something wrong in webview loading: " + errorMessage);
        }

        // The overlay shown before loading is hidden whether the load succeeded or failed.
        if (GameManager.Instance.uiManager.container.loadingUI != null)
        {
            GameManager.Instance.uiManager.container.loadingUI.ForceHide();
        }
    }

    private void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
    {
        Debug.Log("Received a message from native");
        Debug.Log(message.rawMessage);
        // Messages are matched on their path. Only "close" acts, tearing the view down and hiding
        // the panel.
        if (string.Equals(message.path, "close"))
        {
            CloseWebview();
            Hide();
        }
    }

    public void ShowAlertInWebview(float time, bool first)
    {
        // Script runs only when first is true. It calls the page's sample function with the time
        // as its argument and needs _webView to exist already.
        if (first == true)
        {
            _webView.EvaluatingJavaScript("sample(" + time + ")");
        }
    }

    private void OnEvalJavaScriptFinished(UniWebView webView, string result)
    {
        Debug.Log("js result: " + result);
    }

    private bool OnWebViewShouldClose(UniWebView webView)
    {
        // Closing is allowed only for the current view; any other view is refused.
        if (webView == _webView)
        {
            _webView = null;
            return true;
        }
        return false;
    }

    UniWebViewEdgeInsets InsetsForScreenOreitation(UniWebView webView, UniWebViewOrientation orientation)
    {
        // Both orientations get the same insets, with a top inset of bannerHeight, which is zero,
        // so no edge is inset.
        int bannerHeight = 0;

        if (orientation == UniWebViewOrientation.Portrait)
        {
            return new UniWebViewEdgeInsets(bannerHeight, 0, 0, 0);
        }
        else
        {
            return new UniWebViewEdgeInsets(bannerHeight, 0, 0, 0);
        }
    }

    /// <summary>
    /// Removes every handler attached in OpenURL before the component is destroyed. Clearing the
    /// field makes the next OpenURL set the view up again, and a view already closed by the device
    /// is skipped.
    /// </summary>
    private void CloseWebview()
    {
        if (_webView == null)
            return;

        _webView.Hide();
        // remove all callback functions are added in OpenURL
        _webView.OnReceivedMessage -= OnReceivedMessage;
        _webView.OnLoadComplete -= OnLoadComplete;

        _webView.OnWebViewShouldClose -= OnWebViewShouldClose;
        _webView.OnEvalJavaScriptFinished -= OnEvalJavaScriptFinished;
        _webView.InsetsForScreenOreitation -= InsetsForScreenOreitation;

        Destroy(_webView);
        _webView = null;
    }

    public void ButtonBack_Click()
    {
        // Tears the view down before hiding the panel, just as the "close" message does.
        CloseWebview();
        Hide();
    }
}
