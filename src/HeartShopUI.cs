/*
 * Heart shop popup whose buy button asks the player data to buy hearts, refreshing counters and
 * mission info on success or opening the lollipop shop on failure; the mission info panel is shown
 * again either way.
 */
using UnityEngine;

public class HeartShopUI : UIBase
{
	/// <summary>
	/// Set while a delayed buy is pending, so extra taps are ignored until the delegate ends and
	/// clears it.
	/// </summary>
	private bool Lock;
	
	protected override void Start()
	{
		base.Start();
		Lock = false;
	}
	
	public override void Show()
	{
		base.Show();
		GAManager.Instance.LogScreen(SceneNameLog.BuyHeart);
	}
	
	public void OnButtonExit_Click()
	{
		SoundManager.PlaySound(SoundName.Sound_XButton);
		Hide();
		
		GameManager.Instance.uiManager.container.missionInfoUI.Show();
	}
	
	public void OnButtonBuy_Click()
	{
		SoundManager.PlaySound(SoundName.Sound_CommonButton);
		
		if(Lock)
			return;
		
		Lock = true;
		
		
		GameManager.DoDelayButton(this,
		                          delegate{
			// Refreshing mission info reruns its SetStage, so a successful buy can switch it from
			// the no-hearts layout to the play layout.
			if (GameManager.Instance.dataInfoManager.playerData.BuyInHeartShop())
			{
				TopCountingUI.Instance.RefreshUI();
				GameManager.Instance.uiManager.container.missionInfoUI.Refresh();
				GameManager.Instance.uiManager.container.missionInfoUI.Show();
			}
			else
			{
				GameManager.Instance.uiManager.ShowLollipopShop(transform.root, null);
			}
			Hide();
			GameManager.Instance.uiManager.container.missionInfoUI.Show();
			
			Lock = false;
		});
	}

}
