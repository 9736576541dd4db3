/*
 * One row of the mission conditions list: it sets icon, text and amount, and hides the count for
 * any type other than Fruit, Cookie or Ghost.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionInfoConditionUI : UIBase
{
	public Image image;
	public Text lblInfo;
	public Text lblCount;
	
	public void Set(MissionConditionType type, Sprite sprite, string text, int count)
	{
		image.sprite = sprite;
		lblInfo.text = text;
		lblCount.text = count.ToString();
		
		if (type != MissionConditionType.Fruit
			&& type != MissionConditionType.Cookie
			&& type != MissionConditionType.Ghost)
		{
			lblCount.gameObject.SetActive(false);	
		}
		
		image.SetNativeSize();
	}
}
