/*
 * Shows the floor-unlocked notice; on exit it opens mission info for the stage given to SetStage,
 * unlocks that stage on the floor map, destroys itself and clears the container's reference to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetKeyUI : UIBase
{
	public Text lblText;
	
	private int m_Stage = -1;
	
	protected override void Start()
	{
		base.Start();
		
		SoundManager.PlaySound(SoundName.Sound_ShowGetKey_Lollipop);
	}
	
	public override void Show()
	{
		base.Show();
		GAManager.Instance.LogScreen(SceneNameLog.GetKey);
	}
	
	public void SetStage(int stage)
	{
		m_Stage = stage;
		// Ten stages make a floor, so stages 1 to 10 give Floor1 and stage 21 gives Floor3.
		lblText.text = string.Format("Floor{0}が開放されました！", (m_Stage - 1) / 10 + 1);
	}
	
	public void OnButtonExit_Click()
	{
		SoundManager.PlaySound(SoundName.Sound_XButton);
		Hide();
		
		if (m_Stage != -1)
		{
			GameManager.Instance.uiManager.ShowMisionInfo(transform.root, m_Stage);
		}
		
		FloorUI.Instance.UnLock(m_Stage);
		
		Destroy(gameObject);
		
		GameManager.Instance.uiManager.container.getKeyUI = null;
	}
}
