/*
 * Hosts a UniWebView page inside this panel. Show puts up the loading UI, moves the min and max
 * markers under this panel and loads a fixed link; the view appears only if loading succeeds, and
 * the loading UI is force-hidden either way. InsetsForScreenOreitation turns the markers and the
 * topLeft/bottomRight offsets into screen-pixel margins. A "close" message from the page or
 * destroying the panel ends the view.
 */
using UnityEngine;

public class InfomationUI : UIBase
{
	public Vector2 topLeft;
	public Vector2 bottomRight;
	public RectTransform min;
	public RectTransform max;
	
	private UniWebView _webView;
	private RectTransform m_RectPanel;
	
	protected override void Start()
	{
		base.Start();
	}
	
	public override void Show()
	{
		base.Show();
		
		GameManager.Instance.uiManager.ShowLoadingUI(transform.parent, null);
		
		// With worldPositionStays true the markers keep their screen place, but their
		// anchoredPosition becomes relative to this panel, which is what the inset calculation
		// reads.
		min.SetParent(rectTransform, true);
		max.SetParent(rectTransform, true);
		
		// Set before OpenURL so the panel width is ready when the view asks for insets.
		m_RectPanel = transform.parent.GetComponent <RectTransform>();
		
		OpenURL(WebViewLink.push);
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		CloseWebview();
	}
	
	public void OnButtonX_Click()
	{
		SoundManager.PlaySound(SoundName.Sound_XButton);
		
		Hide();
		
		_webView.Hide();
	}
	
	public void OnButtonOK_Click()
	{
		GameManager.DoDelay(this, 0.2f, 
		delegate{
			SoundManager.PlaySound(SoundName.Sound_CommonButton);
		
			Hide();
		
			_webView.Hide();	
		});
	}
	
	public void OpenURL(string url)
	{
		// An existing UniWebView component is reused, so handlers are attached only once and a
		// later call just loads the new URL.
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
	
	private void OnLoadComplete(UniWebView webView, bool success, string errorMessage) {
		if (success)
		{
			webView.Show();
		}
		else
		{
			Debug.Log("Something wrong in webview loading: " + errorMessage);
		}
		
		GameManager.Instance.uiManager.container.loadingUI.ForceHide();
	}
	
	private void OnReceivedMessage(UniWebView webView, UniWebViewMessage message) {
		Debug.Log("Received a message from native");
		Debug.Log(message.rawMessage);
		
		// CloseWebview runs before Hide so the native view goes away together with the panel.
		if (string.Equals(message.path, "close"))
		{
			CloseWebview();
			
			Hide();
		}	
	}
	
	public void ShowAlertInWebview(float time, bool first)
	{
		if (first)
		{
			// The time is put into a call to the page's sample function; nothing is sent when
			// first is false.
			_webView.EvaluatingJavaScript("sample(" + time + ")");
		}
	}
	
	private void OnEvalJavaScriptFinished(UniWebView webView, string result) {
		Debug.Log("js result: " + result);
	}
	
	private bool OnWebViewShouldClose(UniWebView webView) {
		// Only the view this panel owns may close; clearing the field makes CloseWebview skip it
		// afterwards.
		if (webView == _webView) {
			_webView = null;
			return true;
		}
		return false;
	}
	
	private UniWebViewEdgeInsets InsetsForScreenOreitation(UniWebView webView, UniWebViewOrientation orientation) {
		// Vertical insets scale from a 1136-unit reference height, so top 100 on a 2272-pixel
		// screen gives 200. Horizontal insets scale from the panel width, so 60 in a 640-wide
		// panel on a 1280-pixel screen gives 120; the left one is the min marker's distance from
		// the left edge, the right one the max marker's from the right edge.
		int standardHeight = 1136;
		
		float panelWidth = m_RectPanel.sizeDelta.x;
		
		int left    = (int)(min.anchoredPosition.x / panelWidth * UniWebViewHelper.screenWidth);
		int right   = (int)((panelWidth - max.anchoredPosition.x) / panelWidth * UniWebViewHelper.screenWidth);
		int top     = (int)(topLeft.y / standardHeight * UniWebViewHelper.screenHeight);
		int bottom  = (int)(bottomRight.y / standardHeight * UniWebViewHelper.screenHeight);
		
		if (orientation == UniWebViewOrientation.Portrait) {
			return new UniWebViewEdgeInsets(top, left, bottom, right);
		}
		else {
			return new UniWebViewEdgeInsets(top, left, bottom, right);
		}
	}
	
	private void CloseWebview()
	{
		// Returns at once when no view is held, so OnDestroy after a close does nothing more.
		if (_webView == null)
			return;
		
		_webView.Hide();
		
		// Handlers are detached before Destroy so no callback reaches this panel after the
		// component is gone.
		_webView.OnReceivedMessage -= OnReceivedMessage;
		_webView.OnLoadComplete -= OnLoadComplete;
		_webView.OnWebViewShouldClose -= OnWebViewShouldClose;
		_webView.OnEvalJavaScriptFinished -= OnEvalJavaScriptFinished;
		_webView.InsetsForScreenOreitation -= InsetsForScreenOreitation;
		
		Destroy(_webView);
		
		_webView = null;
	}
}
