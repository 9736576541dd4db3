/*
 * A popup that buys a key for one floor. A buy click sets Locked, which stops both exit and repeat
 * buys. After the button delay, player data tries the purchase. On success it shows the
 * key-received screen for this floor and stage, then hides. On failure it opens the lollipop shop.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyKeyUI : UIBase
{
		public int stage;
		public int floor;
		public Text lblInfo1;
		public Text lblInfoButton;
		public Text lblInfoFruit1;
		public Text lblInfoFruit2;
		public Text lblInfoFruitCount;
		public bool Locked;

		protected override void Start ()
		{
				base.Start ();
				// The count is read once, in Start, so later changes to the player's fruit are not
				// reflected here.
				lblInfoFruitCount.text = GameManager.Instance.playerManager.GetFruitLeftOpenNextFloor ().Value.ToString ();
		}

		public override void Show ()
		{
				base.Show ();
				SoundManager.PlaySound (SoundName.Sound_ShowBuyKey);
				GAManager.Instance.LogScreen (SceneNameLog.BuyKey);
		}
		public void OnButtonExit_Click ()
		{
				SoundManager.PlaySound (SoundName.Sound_XButton);
				if (Locked) {
						return;
				}
				Hide ();
		}

		public void OnButtonBuy_Click ()
		{
				SoundManager.PlaySound (SoundName.Sound_CommonButton);
				if (Locked) {
						return;
				}
				Locked = true;
				GameManager.DoDelayButton (this, () => {
						// The purchase gets the floor and the fixed argument 60. Locked is cleared
						// after either outcome.
						if (GameManager.Instance.dataInfoManager.playerData.GetKeyBuyLollipop (floor, 60)) {
								TopCountingUI.Instance.RefreshUI ();
								GameManager.Instance.uiManager.ShowGetKey (transform.root, (obj) => {
										obj.lblText.text = "Floor " + floor;
										obj.SetStage (stage);
								});
								Hide ();
						} else {
								GameManager.Instance.uiManager.ShowLollipopShop (transform.root);
						}
						Locked = false;
				});
		}
}
