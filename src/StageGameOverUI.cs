/*
 * A game-over popup that shows the reason for the given GameOverStatus. Exit leaves the battle and
 * destroys the popup. Replay reopens the current mission's info. Both clear the container's
 * stageGameOverUI reference.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageGameOverUI : UIBase
{

		#region INSPECTOR VARIABLES
		public Text lblText;
		#endregion

		#region MONO
		protected override void Start ()
		{
				base.Start ();
				GameManager.Instance.uiManager.ShowTopPanelUI (transform);

				SoundManager.PlaySound (SoundName.Sound_ShowStageGameOver);
				GAManager.Instance.LogScreen (SceneNameLog.StageOver);
		}
		#endregion

		#region METHODS

		public void SetStatus (GameOverStatus status)
		{
				// Any other status leaves the label's text unchanged.
				switch (status) {
				case GameOverStatus.ColliderGhost:
						lblText.text = "ゴーストにつかまった！";
						break;
				case GameOverStatus.Condition:
						lblText.text = "クリア条件達成ならず！";
						break;
				case GameOverStatus.NoWay:
						lblText.text = "進める道がなくなった！";
						break;
				}
		}

		public void OnButtonExit_Click ()
		{
				SoundManager.PlaySound (SoundName.Sound_XButton);

				GameManager.Instance.ExitBattle ();

				Destroy (gameObject);

				GameManager.Instance.uiManager.container.stageGameOverUI = null;
		}

		/// <summary>
		/// Never reset, so replay can run only once for each popup instance.
		/// </summary>
		bool replayClicked;

		public void OnButtonRePlay_Click ()
		{
				SoundManager.PlaySound (SoundName.Sound_CommonButton);
				if (replayClicked) {
						return;
				}
				replayClicked = true;
				GameManager.DoDelayButton (this, () => {
						// The reference is cleared before the mission info opens, but this popup
						// object is not destroyed here.
						GameManager.Instance.uiManager.container.stageGameOverUI = null;
						GameManager.Instance.uiManager.ShowMisionInfo (transform.root, GameManager.Instance.playerManager.curMission);
				});
		}
		#endregion

}
