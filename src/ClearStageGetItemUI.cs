/*
 * Stage-clear reward panel. On Start it grants one lollipop per ghost eaten plus one heart, fills
 * a fruit slider and counter for the current stage, and spawns one ghost image per eaten ghost. If
 * any ghosts were eaten, the ghost images turn into lollipops with a particle effect one second
 * later; otherwise the no-lollipop background is shown. Replay and Next share m_Lock with a
 * delayed action, and DestroyMe clears the container's reference and ends the mission.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClearStageGetItemUI : UIBase
{
	public SliderFruitManager sliderFruit;

	public Text lblFruitCount;
	public Text lblFruitMax;

	public GameObject ghostTemplate;
	public Transform ghostRoot;

	public Sprite lollipopImg;
	public GameObject particle;
	public Sprite fullScreenSpite;
	public Sprite noLollipopSpite;
	public Image background;
	public GameObject lollipopRoot;

	private bool m_Lock;
	private Image[] ghosts;

	private bool m_Showtop;

	protected override void Start()
	{
		base.Start();
		m_Lock = false;
		int fruitCount = GameManager.Instance.playerManager.GetFruitEat().Count;
		int ghostEat = GameManager.Instance.playerManager.ghostEated;
		SetItem(fruitCount, ghostEat);
		SoundManager.PlaySound(SoundName.Sound_ShowStageClearGetItem);
		GAManager.Instance.LogScreen(SceneNameLog.StageClearGetItem);
	}

	public void OnButtonExit_Click()
	{
		SoundManager.PlaySound(SoundName.Sound_XButton);
		GameManager.Instance.ExitBattle();
		DestroyMe();
	}

	public void OnButtonReplay_Click()
	{
		SoundManager.PlaySound(SoundName.Sound_CommonButton);
		if (m_Lock == true)
		{
			return;
		}
		m_Lock = true;
		GameManager.DoDelayButton(this, delegate
		{
			m_Lock = false;
			// m_Showtop limits ending the mission and opening the top panel to the first replay
			// click. Later clicks only reopen the mission info.
			if (m_Showtop == false)
			{
				GameManager.Instance.dataInfoManager.playerData.EndMission();
				GameManager.Instance.uiManager.ShowTopPanelUI(transform);
				m_Showtop = true;
			}
			GameManager.Instance.uiManager.ShowMisionInfo(transform.root, GameManager.Instance.playerManager.curMission);
		});
	}

	public void OnButtonNext_Click()
	{
		SoundManager.PlaySound(SoundName.Sound_CommonButton);
		if (m_Lock == true)
		{
			return;
		}
		m_Lock = true;
		GameManager.DoDelayButton(this, delegate
		{
			m_Lock = false;
			DestroyMe();
			GameManager.Instance.ExitBattle();
		});
	}

	public void DestroyMe()
	{
		if (gameObject != null)
		{
			Destroy(gameObject);
		}
		// Clears the container's reference so it no longer points at this destroyed panel.
		GameManager.Instance.uiManager.container.clearStageGetItemUI = null;
		GameManager.Instance.dataInfoManager.playerData.EndMission();
	}

	public void SetItem(int fruitCount, int ghostEated)
	{
		// Each call grants these rewards, so SetItem runs once per panel, from Start.
		GameManager.Instance.dataInfoManager.playerData.AddLollipop(ghostEated);
		GameManager.Instance.dataInfoManager.playerData.AddHeart(1);

		StageContainer stage = GameManager.Instance.playerManager.GetCurStagePlaying();

		// The slider is built for the stage's fruit maximum and then set. For example, 3 of 5
		// fruits shows "3" next to "/5".
		sliderFruit.Create(stage.MaxFruit);
		sliderFruit.SetValue(fruitCount);
		lblFruitMax.text = "/" + stage.MaxFruit.ToString();
		lblFruitCount.text = fruitCount.ToString();

		// Array length equals the number of ghosts eaten. Zero gives an empty array and no images.
		ghosts = new Image[ghostEated];
		for (int i = 0; i < ghostEated; i++)
		{
			GameObject ghost = Object.Instantiate(ghostTemplate);
			ghost.transform.SetParent(ghostRoot, false);
			ghosts[i] = ghost.GetComponent<Image>();
		}

		if (ghostEated > 0)
		{
			background.sprite = fullScreenSpite;
			background.SetNativeSize();
			lollipopRoot.SetActive(true);
			// Invoked by method name, so ChangeToLollipop runs one second after the ghost images
			// are spawned.
			Invoke("ChangeToLollipop", 1f);
		}
		else
		{
			HandleNoLolipop();
		}
	}

	private void ChangeToLollipop()
	{
		// The grid is turned off first so it no longer sets the size of the images resized below.
		ghostRoot.GetComponent<GridLayoutGroup>().enabled = false;
		particle.SetActive(true);
		for (int i = 0; i < ghosts.Length; i++)
		{
			ghosts[i].sprite = lollipopImg;
			ghosts[i].SetNativeSize();
		}
	}

	private void HandleNoLolipop()
	{
		background.sprite = noLollipopSpite;
		background.SetNativeSize();
		lollipopRoot.SetActive(false);
	}
}
