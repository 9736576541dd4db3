/*
 * A stage-clear popup. Closing it opens the clear-stage item reward under the same parent,
 * destroys this popup and empties its slot in the UI container.
 */
using UnityEngine;

public class StageClearUI : UIBase
{
		public override void Show ()
		{
				base.Show ();
				SoundManager.PlaySound (SoundName.Sound_ShowStageClear);
				GAManager.Instance.LogScreen (SceneNameLog.StageClear);
		}

		public void OnButtonExit_Click ()
		{
				SoundManager.PlaySound (SoundName.Sound_XButton);
				Hide ();
				GameManager.Instance.uiManager.ShowClearStageGetItem (transform.parent);
				Destroy (gameObject);

				// Clearing the container reference tells the UI manager the popup is gone.
				GameManager.Instance.uiManager.container.stageClearUI = null;
		}

		public void OnButtonShare_Click ()
		{
		}
}
