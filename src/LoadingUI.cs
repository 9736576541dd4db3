/*
 * Loading overlay. Hide waits one second before hiding, while ForceHide hides at once; both then
 * run OnHide once and clear it.
 */
using System.Collections;
using UnityEngine;

public class LoadingUI : UIBase
{
	public System.Action OnHide;

	public void ForceHide()
	{
		base.Hide();
		if (OnHide != null)
		{
			OnHide();
		}
		OnHide = null;
	}

	public override void Hide()
	{
		// When the object is inactive, no coroutine is started, nothing is hidden and OnHide is
		// kept.
		if (gameObject != null && gameObject.activeInHierarchy)
		{
			StartCoroutine(HideDelay());
		}
	}

	private IEnumerator HideDelay()
	{
		yield return new WaitForSeconds(1f);
		base.Hide();
		if (OnHide != null)
		{
			OnHide();
		}
		OnHide = null;
	}
}
