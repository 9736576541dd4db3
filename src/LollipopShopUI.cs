/*
 * Lollipop store panel that buys in-app products through an IAPManager it creates on Start and
 * disposes on destroy. A buy button locks the panel, waits 0.3 seconds, picks a product by its
 * position in Products.Items and starts the purchase, showing the loading UI if the request is
 * accepted. The fail and unavailable callbacks hide the loading UI, and so does a success for a
 * known product. Showing the panel also checks the connection and offers a retry if it is down.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class LollipopShopUI : UIBase
{
	public Text lblLollipop;
	
	private IAPManager m_iapManger;
	/// <summary>
	/// Set by Buy and cleared at the end of BuyDelay, so exit and every buy button are ignored
	/// during the wait.
	/// </summary>
	private bool m_Locked = false;
	
	protected override void Start()
	{
		base.Start();
		
		if (m_iapManger == null)
		{
			m_iapManger = IAPManager.Create();
		}
		
		m_iapManger.Init(this);	
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		if (m_iapManger != null)
		{
			m_iapManger.Dispose();
			m_iapManger = null;
		}
	}
	
	public override void Show()
	{
		base.Show();
		Refresh();
		
		CheckInternet();
		
		GAManager.Instance.LogScreen(SceneNameLog.LollipopShop);
	}
	
	public void Refresh()
	{
		lblLollipop.text = GameManager.Instance.dataInfoManager.playerData.lollipopCount.ToString();
	}
	
	public void OnButtonExit_Click()
	{
		SoundManager.PlaySound(SoundName.Sound_XButton);
		if (m_Locked)
			return;
		
		Hide();
	}
	
	public void OnButtonBuy350_Click()
	{
		if (m_Locked)
			return;
		
		// The index is a position in the enumeration order of Products.Items; the number in the
		// handler name is not read by the code.
		Buy(0);
	}
	
	public void OnButtonBuy215_Click()
	{
		if (m_Locked)
			return;
		
		Buy(1);
	}
	
	
	public void OnButtonBuy105_Click()
	{
		if (m_Locked)
			return;
		
		Buy(2);
	}
	
	
	public void OnButtonBuy50_Click()
	{
		if (m_Locked)
			return;
		
		Buy(3);
	}
	
	private void Buy(int index)
	{
		SoundManager.PlaySound(SoundName.Sound_CommonButton);
		m_Locked = true;
		StartCoroutine(BuyDelay(index));
	}
	
	public void OnBuySuccess(string itemID)
	{
		int count = 0;
		
		// An ID missing from Products.Items is ignored; for a known one, count is the amount
		// credited and shown in the GetLollipop popup.
		if (!Products.Items.TryGetValue(itemID, out count))
		{
			return;
		}
		
		GameManager.Instance.uiManager.HideLoading(null);
		
		GameManager.Instance.dataInfoManager.playerData.BuyCandyInStore(count);
		
		if (TopCountingUI.Instance != null)
		{
			TopCountingUI.Instance.RefreshUI();
		}
		
		Refresh();
		
		if (GameManager.Instance.uiManager.container.itemShopUI != null)
		{
			GameManager.Instance.uiManager.container.itemShopUI.Refresh();
		}
		
		if (GameManager.Instance.uiManager.container.missionInfoUI != null)
		{
			GameManager.Instance.uiManager.container.missionInfoUI.Refresh();
		}
		
		GameManager.Instance.uiManager.ShowGetLollipop(transform.parent, delegate(GetLollipopUI o) {
			o.lblLollipopBuy.text = count.ToString();
		});
		
		Hide();
	}
	
	public void OnBuyFail(string itemID)
	{
		GameManager.Instance.uiManager.HideLoading(null);
	}
	
	private IEnumerator BuyDelay(int index)
	{
		yield return new WaitForSeconds(0.3f);
		int i = 0;
		string itemID = string.Empty;
		// Walks to the index-th entry; an index past the end leaves itemID empty, and that empty
		// ID is what BuyItem receives.
		foreach(KeyValuePair<string, int> item in Products.Items)
		{
			if (i == index)
			{
				itemID = item.Key;
				break;
			}
			i++;
		}
		
		// The loading UI appears only when BuyItem accepts the request; the lock is released
		// either way.
		if (m_iapManger.BuyItem(itemID))
		{
			GameManager.Instance.uiManager.ShowLoadingUI(transform.root, null);
		}
		
		m_Locked = false;
	}
	
	public void PurchaseProductUnavailable(string itemID)
	{
		GameManager.Instance.uiManager.HideLoading(null);
	}
	
	private void CheckInternet()
	{
		GameManager.Instance.uiManager.ShowLoadingUI(transform.root, null);
		WWWHelper.CheckInternet(
			delegate(bool connected) {
				if (connected)
					OnConectedInternet();
				else
					OnNotConnect();
			}
		);
	}
	
	private void OnConectedInternet()
	{
		GameManager.Instance.uiManager.HideLoading(delegate() {
		
		});
	}
	
	private void OnNotConnect()
	{
		GameManager.Instance.uiManager.HideLoading(delegate() {
			GameManager.Instance.uiManager.ShowErrorUI(transform.root, delegate(ErrorUI obj){
				// The handler clears OnClick after it runs, so one error dialog starts at most one
				// new check.
				obj.OnClick += delegate {
					CheckInternet();
					obj.OnClick = null;
				};
			});
		});
	}
}
