/*
 * One stage button on the floor map. Init places it from the stage data, may move the pacman
 * marker onto it, and picks its state: on a locked floor it stays clickable to unlock, reached
 * stages get the current or enabled dish with fruit icons, and later stages are greyed with no
 * listener. A click opens mission info, or on a locked floor either grants the key through
 * GetKeyBuyFruit or opens the buy-key panel. UnLock turns a locked button into the current-stage
 * look.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionButton : MonoBehaviour
{
	public FruitIcon[] fruitIcons;
	
	public Sprite dishDisable;
	public Sprite dishEnable;
	public Sprite dishCurrent;
	
	public Text lblLevel;
	public Color colorDisable;

	private FloorUI m_FloorUI;
	private Button m_Button;
	public StageContainer m_StageData;
	private FloorContainer m_FloorData;
	private int m_Stage;

	private bool m_FloorLocked;

	private bool m_PacmanMoving;

	[System.Serializable]
	public struct FruitIcon
	{
		public FruitName fruitName;
		public Sprite enable;
		public Sprite disable;
	}
	
	private static bool Lock = false;
	

	public void Init(StageContainer stageData, FloorUI floorUI, bool lockedFloor, FloorContainer floorData)
	{
		m_Button = GetComponent<Button>();
		
		m_StageData = stageData;
		m_FloorData = floorData;
		m_FloorLocked = lockedFloor;
		
		m_Button.GetComponent<RectTransform>().anchoredPosition = m_StageData.GetPosition();
		lblLevel.text = m_StageData.Level.ToString();

		m_FloorUI = floorUI;
		m_Stage = m_StageData.Level;

		// Pacman
		if (m_Stage == GameManager.Instance.dataInfoManager.playerData.currentStage
			&& FloorUI.lastMisionPlay == -1)
		{
			floorUI.pacman.SetParent(transform);
			floorUI.pacman.SetAsLastSibling();
			floorUI.pacman.localPosition = new Vector3(-58, 31, 0);

			FloorUI.lastMisionPlay = m_Stage;
		}
		
		if (m_FloorLocked)
		{
			m_Button.onClick.AddListener(OnClick);
		}
		else if (m_Stage <= GameManager.Instance.dataInfoManager.playerData.currentStage)
		{
			if (m_Stage == GameManager.Instance.dataInfoManager.playerData.currentStage)
			{
				m_Button.image.sprite = dishCurrent;
			}
			else
			{
				m_Button.image.sprite = dishEnable;
			}
			
			CreateFruit();
			
			m_Button.onClick.AddListener(OnClick);
		}
		else
		{
			m_Button.image.sprite = dishDisable;
			lblLevel.color = colorDisable;
		}
	}

	void OnDestroy()
	{
		m_Button.onClick.RemoveListener(OnClick);
		m_PacmanMoving = false;
	}
	
	private void OnClick()
	{
		if (SlidingPanelManager.IsSliding)
			return;
		
		// Stages beyond the player's current one ignore clicks, even on a locked floor.
		if(GameManager.Instance.dataInfoManager.playerData.currentStage < m_Stage)
			return;
		
		if (!m_FloorLocked)
		{
			SoundManager.PlaySound(SoundName.Sound_MissionButton);
			GameManager.Instance.uiManager.ShowMisionInfo(transform.root, m_Stage);
		}
		else
		{
			if (CognitorManager.saving)
				return;
			
			// FloorNumber is passed minus one, so floor 3 becomes index 2; on success the key
			// popup is filled and the top counters refresh.
			if (GameManager.Instance.dataInfoManager.playerData.GetKeyBuyFruit(m_FloorData.FloorNumber - 1, m_FloorData.NumberOfRequiredFruits))
			{
				GameManager.Instance.uiManager.ShowGetKey(transform.root, delegate(GetKeyUI obj) {
					obj.lblText.text = "Floor " + m_FloorData.FloorNumber;
					obj.SetStage(m_Stage);
				});
				TopCountingUI.Instance.RefreshUI();
			}
			else
			{
				GameManager.Instance.uiManager.ShowBuyKey(transform.root, delegate(BuyKeyUI obj) {
					obj.stage = m_Stage;
					obj.floor = m_FloorData.FloorNumber - 1;
				});
			}
		}
	}
	
	void CreateFruit()
	{
		for (int i = 0; i < m_StageData.FruitContainer.Length; i++)
		{
			FloorFruitContainer fruitData = m_StageData.FruitContainer[i];
			
			FruitIcon fruitIcon = GetFruitIcon((FruitName)fruitData.ID);
			
			GameObject go = new GameObject(((FruitName)fruitData.ID).ToString());
			go.transform.SetParent(transform, false);
			go.transform.localPosition = fruitData.GetPosition();
			
			Image im = go.AddComponent<Image>();
			MissionHistory mission = GameManager.Instance.dataInfoManager.playerData.GetHistory(m_Stage);
			
			// Icons light up in order: with 2 fruits eaten, icons 0 and 1 get the enable sprite
			// and the rest the disable one.
			if (mission.FruitEated.Count > i)
			{
				im.sprite = fruitIcon.enable;
			}
			else
			{
				im.sprite = fruitIcon.disable;
			}
			
			im.transform.SetAsLastSibling();
			im.SetNativeSize();
		}
	}
	
	FruitIcon GetFruitIcon(FruitName fruitName)
	{
		for (int i = 0; i < fruitIcons.Length; i++)
		{
			if (fruitIcons[i].fruitName == fruitName)
			{
				return fruitIcons[i];
			}
		}
		
		// Unmatched fruit names fall back to the first entry, so fruitIcons must not be empty.
		return fruitIcons[0];
	}
	
	public void UnLock()
	{
		// Guarded so a second call neither notifies FloorUI again nor adds a second set of fruit
		// icons.
		if (m_FloorLocked)
		{
			m_FloorLocked = false;
			m_FloorUI.UnLockFloor(m_FloorData.FloorNumber - 1);
		
			CreateFruit();
		
			m_Button.image.sprite = dishCurrent;
		}
	}
}
