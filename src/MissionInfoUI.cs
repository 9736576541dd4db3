/*
 * Mission info panel for one stage. SetStage loads the stage history and config, fills the fruit
 * slider and labels, and switches between a play layout when hearts remain and a no-hearts layout
 * with buy-heart and watch-ad buttons; Refresh reruns it for the same stage. Show resets the
 * connection and ad flags and checks the internet, and the play, buy and ad buttons do nothing
 * until that check succeeds. Ad availability arrives through static AdsManager events. Play waits
 * for any save, then scales a fade image and joins the battle.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class MissionInfoUI : UIBase
{
	public Text lblStage;
	public Image background;
	public SliderFruitManager sliderFruit;
	
	public Text lblNotEnought;
	public Text lblFruitEated;
	public Text lblFruitMax;
	public Button btnPlay;
	public Button btnViewAds;
	public Button btnBuyHeart;
	
	public Sprite bacgroundPlay;
	public Sprite bacgroundBuy;
	
	private MissionHistory m_MissionHistory;
	
	private StageContainer m_StageContainer;
	
	/// <summary>
	/// Blocks repeated taps while a delayed action is pending; the ad and heart-shop delegates
	/// clear it, and play leaves it set until SetStage runs again.
	/// </summary>
	private bool m_Lock = false;
	
	private AdsManager m_AdsManager;
	private bool m_CanViewAds = false;
	
	private bool m_HasConnect = false;
	
	/// <summary>
	/// Set when an ad completes and reset by Show, so one ad reward is offered per showing.
	/// </summary>
	private bool m_AlreadyviewAds = false;
	
	public GameObject missionItemTemplate;
	public Transform missionRoot;
	private List<GameObject> m_MissionItems = new List<GameObject>();
	public Sprite[] missionSprites;
	
	public Image fadeScene;
	public Image fadeScene2;
	
	/// <summary>
	/// Stays -1 until SetStage runs; any different stage makes SetStage rebuild the condition rows.
	/// </summary>
	private int m_Stage = -1;


	protected override void Start()
	{
		base.Start();
		
		AdsManager.OnChangeCanViewAds += OnChangeCanViewAds;
		AdsManager.OnViewAdsCompleted += OnViewAdsCompleted;
		
		// The ads manager is created only when the player has no hearts, here or, for a panel
		// started with hearts, by SetStage once they have run out.
		if(GameManager.Instance.dataInfoManager.playerData.heartCount <= 0 && m_AdsManager == null)
			m_AdsManager = new AdsManager();
	}

	public override void Init()
	{
		base.Init();
	}

	public override void Show()
	{
		base.Show();
		
		m_HasConnect = false;
		m_AlreadyviewAds = false;
		
		CheckInternet();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		AdsManager.OnChangeCanViewAds -= OnChangeCanViewAds;
		AdsManager.OnViewAdsCompleted -= OnViewAdsCompleted;
		
		if (m_AdsManager != null)
		{
			m_AdsManager.Dispose();
			m_AdsManager = null;
		}
	}
	
	private void OnViewAdsCompleted()
	{
		m_AlreadyviewAds = true;

		// BGM_B_01 plays if a FloorUI instance exists, BGM_B_02 if not.
		if(FloorUI.Instance)
		{
			SoundManager.PlayMusic(SoundName.BGM_B_01);
		}
		else
		{
			SoundManager.PlayMusic(SoundName.BGM_B_02);
		}
		
		
		// Recorded before Refresh so SetStage reads the updated player data.
		GameManager.Instance.dataInfoManager.playerData.ViewAds();
		GameManager.Instance.dataInfoManager.playerData.SetLastTimeViewAdsHeart();
		
		Refresh();
		
		if (TopCountingUI.Instance != null)
		{
			TopCountingUI.Instance.RefreshUI();
		}
	}
	
	public void OnChangeCanViewAds(bool canViewAds)
	{
		// Availability is forced to false if an ad was already watched this showing or the player
		// data rules out an ad heart now.
		if(m_AlreadyviewAds) canViewAds = false;
		
		if(!GameManager.Instance.dataInfoManager.playerData.CheckCanViewAdsHeart()) canViewAds = false;
		
		m_CanViewAds = canViewAds;
		
		if (canViewAds)
		{
			btnViewAds.image.color = new Color(1f, 1f, 1f, 1f);
			btnViewAds.enabled = true;
			btnViewAds.gameObject.SetActive(true);
			
			background.sprite = bacgroundBuy;
			
			// The notice's parent moves to y 314 when the ad button shows and to y 225 when it is
			// hidden.
			lblNotEnought.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-106, 314);
		}
		else
		{
			btnViewAds.image.color = new Color(0.7f, 0.7f, 0.7f, 1f);
			btnViewAds.enabled = false;
			btnViewAds.gameObject.SetActive(false);
			
			background.sprite = bacgroundPlay;
			
			lblNotEnought.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-106, 225);
		}
		
		background.SetNativeSize();
		
		Debug.Log("**OnChangeCanViewAds " + m_CanViewAds);
	}


	public void OnButtonPlay_Click()
	{
		if (!m_HasConnect)
			return;
		
		if(m_Lock) return;
		m_Lock = true;
		SoundManager.PlaySound(SoundName.Sound_CommonButton);
		
		GameManager.DoDelayButton(this,
								  delegate{
			// m_Lock is not cleared here; it stays set while PlayAsync fades into the battle.
			StartCoroutine(PlayAsync());
		});
	}
	
	private void OnFadeSceneComplete()
	{
		fadeScene2.gameObject.SetActive(true);
		GameManager.Instance.JoinBattle(m_Stage);
	}

	public void OnButtonBuyCandies_Click()
	{
		if (!m_HasConnect)
			return;
		
		if (CognitorManager.saving)
			return;

		SoundManager.PlaySound(SoundName.Sound_CommonButton);

		if (m_Lock) return;
		m_Lock = true;
		
		GameManager.DoDelayButton(this,
		delegate {
			GameManager.Instance.uiManager.ShowHeartShop(transform.root, null);
			m_Lock = false;
		});
	}

	public void OnButtonExit_Click()
	{
		SoundManager.PlaySound(SoundName.Sound_XButton);
		if (m_Lock) return;
		
		Hide();
	}
	
	public void OnButtonBuyViewAds_Click()
	{
		if (!m_HasConnect)
			return;
		
		if (CognitorManager.saving)
			return;
		
		Debug.Log("**OnButtonBuyViewAds_Click " + m_CanViewAds);
		if (!m_CanViewAds) return;
		
		SoundManager.PlaySound(SoundName.Sound_CommonButton);
		
		if (m_Lock) return;
		m_Lock = true;

		GameManager.DoDelayButton(this,
								  delegate{
									  m_AdsManager.ViewAds();
									  m_Lock = false;
								  });
	}

	public void Refresh()
	{
		SetStage(m_Stage);
	}

	public void SetStage(int stage)
	{
		m_Lock = false;
		
		bool changeMission = false;
		
		// Only a new stage rebuilds the condition rows; Refresh with the same stage keeps them.
		if(m_Stage != stage)
			changeMission = true;
		

		m_Stage = stage;
		m_MissionHistory = GameManager.Instance.dataInfoManager.playerData.GetHistory(m_Stage);
		m_StageContainer = GameManager.Instance.dataInfoManager.gameConfigData.GetStage(m_Stage);
	
		lblStage.text = m_Stage.ToString();

		// For MaxFruit 3 with 1 fruit eaten, the slider gets 3 slots and value 1, and the labels
		// read 1 and /3.
		sliderFruit.Create(m_StageContainer.MaxFruit);
		sliderFruit.SetValue(m_MissionHistory.FruitEated.Count);
		lblFruitEated.text = m_MissionHistory.FruitEated.Count.ToString();
		lblFruitMax.text = "/" + m_StageContainer.MaxFruit.ToString();

		if (GameManager.Instance.dataInfoManager.playerData.heartCount > 0)
		{

			background.sprite = bacgroundPlay;
			btnPlay.gameObject.SetActive(true);
			btnViewAds.gameObject.SetActive(false);
			btnBuyHeart.gameObject.SetActive(false);
			lblNotEnought.transform.parent.gameObject.SetActive(false);
			
			GAManager.Instance.LogScreen(SceneNameLog.MissionInfo);
		}
		else
		{
			background.sprite = bacgroundBuy;
			btnPlay.gameObject.SetActive(false);
			btnViewAds.gameObject.SetActive(true);
			btnBuyHeart.gameObject.SetActive(true);
			lblNotEnought.transform.parent.gameObject.SetActive(true);
			if(m_AdsManager == null)
				m_AdsManager = new AdsManager();
			
			// Keeps the hidden-ad layout until an AdsManager event reports availability, and also
			// whenever the player data rules out an ad heart.
			if(!m_CanViewAds)
			{
				OnChangeCanViewAds(false);
			}
			
			if(!GameManager.Instance.dataInfoManager.playerData.CheckCanViewAdsHeart())
			{
				OnChangeCanViewAds(false);
			}
			
			GAManager.Instance.LogScreen(SceneNameLog.MissionInfoNotHeart);
		}
		
		background.SetNativeSize();
		
		if(changeMission)
			ResetMission();
	}
	
	
	private void ResetMission()
	{
		// Old rows are destroyed before new ones are built, so changing stage never stacks two
		// lists.
		if (m_MissionItems.Count > 0)
		{
			for(int i = 0; i < m_MissionItems.Count; i++)
			{
				Destroy(m_MissionItems[i]);
			}
			
			m_MissionItems.Clear();
		}
		
		if (m_StageContainer.ConditionContainer == null)
			return;
		
		for (int i = 0; i < m_StageContainer.ConditionContainer.Length; i++)
		{
			MissionConditionContainer condition = m_StageContainer.ConditionContainer[i];
			
			GameObject go = Instantiate(missionItemTemplate);
			go.transform.SetParent(missionRoot, false);
			
			// The type's numeric value indexes both missionSprites and Localation.Mission_Text, so
			// both must follow MissionConditionType order; the amount fills the text's {0}.
			int index = (int)condition.GetMissionType();
			MissionInfoConditionUI info = go.GetComponent<MissionInfoConditionUI>();
			info.Set(condition.GetMissionType(), missionSprites[index], string.Format(Localation.Mission_Text[index], condition.Amount), condition.Amount);
			
			m_MissionItems.Add(go);
		}
	}
	
	private IEnumerator PlayAsync()
	{
		// During a save the loading UI stays up, polling every 0.1 seconds and then waiting 0.3
		// more before hiding it.
		if (CognitorManager.saving)
		{
			GameManager.Instance.uiManager.ShowLoadingUI(transform);
			while(CognitorManager.saving)
			{
				yield return new WaitForSeconds(0.1f);
			}
			yield return new WaitForSeconds(0.3f);
			GameManager.Instance.uiManager.container.loadingUI.ForceHide();
		}
	
		// Storing the stage here also stops MissionButton.Init from moving the pacman marker,
		// since it only does so while the value is -1.
		FloorUI.lastMisionPlay = m_Stage;
		GameManager.Instance.dataInfoManager.playerData.PlayGame();
		
		fadeScene.gameObject.SetActive(true);
		
		// The fade image scales to 1.5 over 1 second; OnFadeSceneComplete then shows the second
		// fade image and calls JoinBattle with this stage.
		fadeScene.rectTransform.DOScale(Vector3.one * 1.5f, 1).OnComplete(OnFadeSceneComplete);
	}
	
	private void CheckInternet()
	{
		WWWHelper.CheckInternet(
			delegate(bool connected) {
				if (connected)
					OnConectedInternet();
				else
					OnNotConnect();
			}
		);	
	}
	
	void OnConectedInternet()
	{
		// Success force-hides the loading UI directly, and only if one exists.
		if (GameManager.Instance.uiManager.container.loadingUI != null)
		{
			GameManager.Instance.uiManager.container.loadingUI.ForceHide();
		}
		
		m_HasConnect = true;
	}
	
	void OnNotConnect()
	{
		GameManager.Instance.uiManager.HideLoading(delegate() {
			GameManager.Instance.uiManager.ShowErrorUI(transform, delegate(ErrorUI obj){
				// Retry shows the loading UI before checking again and clears OnClick, so the
				// dialog starts at most one retry.
				obj.OnClick += delegate {
					GameManager.Instance.uiManager.ShowLoadingUI(transform);
					CheckInternet();
					obj.OnClick = null;
				};
			});
		});
	}
}
