/*
 * Popup shown after a lollipop purchase: it plays the reward sound on start, logs its screen when
 * shown and hides on close.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetLollipopUI : UIBase
{		
	public Text lblLollipopBuy;
	
	protected override void Start()
	{
		base.Start();	
		SoundManager.PlaySound(SoundName.Sound_ShowGetKey_Lollipop);
	}
	
	public override void Show()
	{
		base.Show();
		GAManager.Instance.LogScreen(SceneNameLog.GetLollipop);
	}
	
	public void OnButtonExit_Click()
	{
		SoundManager.PlaySound(SoundName.Sound_XButton);
		Hide();
	}
}
