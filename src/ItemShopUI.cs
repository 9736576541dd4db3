/*
 * A shop for battle items plus an ad reward. The item buttons share m_Lock and buy through player
 * data after a button delay. On success they hide the shop and refresh that item in GamePlayUI; on
 * failure they open the lollipop shop. The ad button shows only when the AdsManager event and the
 * player data check both allow it, and it takes clicks only after the internet check has
 * succeeded. A finished ad grants the configured lollipops and hides the button. Start subscribes
 * to the static events, and OnDestroy unsubscribes them and disposes the AdsManager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ItemShopUI : UIBase
{
		#region Unity Serializable
		public Text lblLollipop;
		public Button btnViewAds;
		public Image background;
		public Sprite backgroundMin;
		public Sprite backgroundMax;
		#endregion

		#region Fields
		/// <summary>
		/// Blocks overlapping button actions. Each delayed callback clears it.
		/// </summary>
		bool m_Lock;
		private AdsManager m_AdsManager;

		/// <summary>
		/// The last state applied by OnChangeCanViewAds.
		/// </summary>
		private bool m_CanViewAds;

		/// <summary>
		/// Reset on every Show, and set only after a successful internet check.
		/// </summary>
		private bool m_HasConnect;
		#endregion

		#region Mono
		protected override void Start ()
		{
				base.Start ();
				AdsManager.OnChangeCanViewAds += OnChangeCanViewAds;
				AdsManager.OnViewAdsCompleted += OnViewAdsCompleted;
				m_AdsManager = new AdsManager ();
		}

		protected override void OnDestroy ()
		{
				base.OnDestroy ();
				AdsManager.OnChangeCanViewAds -= OnChangeCanViewAds;
				AdsManager.OnViewAdsCompleted -= OnViewAdsCompleted;
				m_AdsManager.Dispose ();
				m_AdsManager = null;
		}
		#endregion

		#region Show / Hide
		public override void Show ()
		{
				base.Show ();
				Refresh ();
				// The lock and the connection state start fresh each time the shop opens.
				m_Lock = false;
				m_HasConnect = false;
				CheckInternet ();
				// When ads are marked unavailable, the hidden state is applied again. Otherwise
				// the button is shown only if player data still allows a view.
				if (!m_CanViewAds) {
						OnChangeCanViewAds (false);
				} 
				else if (GameManager.Instance.dataInfoManager.playerData.CheckCanViewAdsItem ()) {
						OnChangeCanViewAds (true);
				}

				GAManager.Instance.LogScreen (SceneNameLog.ItemShop);
		}
		#endregion

		#region Methods
		public void Refresh ()
		{
				lblLollipop.text = GameManager.Instance.dataInfoManager.playerData.lollipopCount.ToString ();
		}

		public void OnButtonExit_Click ()
		{
				SoundManager.PlaySound (SoundName.Sound_XButton);
				Hide ();
		}

		public void OnButtonBarrier_Click ()
		{
				SoundManager.PlaySound (SoundName.Sound_CommonButton);
				if (m_Lock) {
						return;
				}
				m_Lock = true;
				GameManager.DoDelayButton (this, () => {
						// The lock is cleared before the purchase, so the failure path that opens
						// the lollipop shop does not leave it set.
						m_Lock = false;
						if (GameManager.Instance.dataInfoManager.playerData.BuyBarrierItem ()) {
								Hide ();
								GamePlayUI.Instance.RefreshItem (BattleItem.BarrierJelly);
						} else {
								ShowLollipopShop ();
						}
				});
		}

		public void OnButtonGummy_Click ()
		{
				SoundManager.PlaySound (SoundName.Sound_CommonButton);
				if (m_Lock) {
						return;
				}
				m_Lock = true;
				GameManager.DoDelayButton (this, () => {
						m_Lock = false;
						if (GameManager.Instance.dataInfoManager.playerData.BuyGummyItem ()) {
								Hide ();
								GamePlayUI.Instance.RefreshItem (BattleItem.GummyCandy);
						} else {
								ShowLollipopShop ();
						}
				});
		}

		public void OnButtonMeringue_Click ()
		{
				SoundManager.PlaySound (SoundName.Sound_CommonButton);
				if (m_Lock) {
						return;
				}
				m_Lock = true;
				GameManager.DoDelayButton (this, () => {
						m_Lock = false;
						if (GameManager.Instance.dataInfoManager.playerData.BuyMeringueCookie ()) {
								Hide ();
								GamePlayUI.Instance.RefreshItem (BattleItem.MeringueCookie);
						} else {
								ShowLollipopShop ();
						}
				});
		}

		/// <summary>
		/// Buttons the buy view ads_ click.
		/// </summary>
		public void OnButtonGetCandy_Click ()
		{
				// Checks the connection, the ad state, player data, and then the lock. The click
				// sound plays only once the first three pass, so an unavailable button stays
				// silent.
				if (!m_HasConnect) 
				{
						return;
				}
				Debug.Log ("**OnButtonBuyViewAds_Click " + m_CanViewAds);
				if (!m_CanViewAds) {
						return;
				}

				if (!GameManager.Instance.dataInfoManager.playerData.CheckCanViewAdsItem ()) {
						return;
				}
				SoundManager.PlaySound (SoundName.Sound_CommonButton);
				if (m_Lock) 
				{
						return;
				}
				m_Lock = true;
				GameManager.DoDelayButton (this, () => {
					// The lock is released as soon as the ad starts. The reward arrives later,
					// through OnViewAdsCompleted.
					m_AdsManager.ViewAds ();
					m_Lock = false;
				});
		}

		/// <summary>
		/// Handles the static completion event: adds the configured lollipops, records the view
		/// time in player data and hides the ad button. m_CanViewAds is left unchanged.
		/// </summary>
		private void OnViewAdsCompleted ()
		{
				m_Lock = false;
				int candy = GameManager.Instance.dataInfoManager.gameConfigData.AmountLollipopViewAds;
				GameManager.Instance.dataInfoManager.playerData.AddLollipop (candy);
				Refresh ();
				ShowLollipopShop ();
				SoundManager.PlayMusic (SoundName.BGM_B_02);
				GameManager.Instance.dataInfoManager.playerData.SetLastTimeViewAdsItem ();

				btnViewAds.image.color = new Color (0.7f, 0.7f, 0.7f, 1f);
				btnViewAds.enabled = false;
				btnViewAds.gameObject.SetActive (false);
				background.sprite = backgroundMin;
				background.SetNativeSize ();
		}

		public void OnChangeCanViewAds (bool canViewAds)
		{
				// A false result from player data overrides a true from the event.
				if (!GameManager.Instance.dataInfoManager.playerData.CheckCanViewAdsItem ()) {
						canViewAds = false;
				}

				m_CanViewAds = canViewAds;
				if (canViewAds) {

						btnViewAds.image.color = new Color (1f, 1f, 1f, 1f);
						btnViewAds.enabled = true;
						btnViewAds.gameObject.SetActive (true);
						background.sprite = backgroundMax;

				} else {
						btnViewAds.image.color = new Color (0.7f, 0.7f, 0.7f, 1f);
						btnViewAds.enabled = false;
						btnViewAds.gameObject.SetActive (false);
						background.sprite = backgroundMin;
				}

				// Resizes the background to whichever sprite was chosen above.
				background.SetNativeSize ();
				Debug.Log ("**OnChangeCanViewAds " + m_CanViewAds);
		}

		private void ShowLollipopShop ()
		{
				// The lollipop shop is placed under the first child of the root, not under this
				// popup.
				GameManager.Instance.uiManager.ShowLollipopShop (transform.root.GetChild (0), null);
		}

		private void CheckInternet ()
		{
				WWWHelper.CheckInternet (connected => {
						if (connected) {
								OnConectedInternet ();
						} else {
								OnNotConnect ();
						}
				});
		}

		void OnConectedInternet ()
		{
				//Hide loading
				if (GameManager.Instance.uiManager.container.loadingUI != null) {
						// Closes the loading UI that a retry from OnNotConnect opens.
						GameManager.Instance.uiManager.container.loadingUI.ForceHide ();
				}
				m_HasConnect = true;
		}

		void OnNotConnect ()
		{
				GameManager.Instance.uiManager.HideLoading (() => {
						GameManager.Instance.uiManager.ShowErrorUI (transform.root, obj => {
								// A retry shows the loading UI and runs the check again. It then
								// clears OnClick so that handlers do not pile up across retries.
								obj.OnClick += () => {
										GameManager.Instance.uiManager.ShowLoadingUI (transform.root);
										CheckInternet ();
										obj.OnClick = null;
								};
						});
				});
		}
		#endregion
	
}
