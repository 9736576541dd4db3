/*
 * Builds the floor-select map. For each floor and stage in the game config, it loads a stage
 * button asynchronously, and it locks the first stage of floors the player has not unlocked. When
 * the last button has loaded, it focuses the page holding the last played stage, parks the pacman
 * marker there and checks for news. lastMisionPlay is static, so it keeps its value across
 * instances and drives both the page choice and the marker placement. MovePacmanToMission animates
 * the marker to a stage and updates that value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FloorUI : UIBase
{

		#region Fields
		// ReSharper disable once InconsistentNaming
		public static FloorUI Instance;

		/// <summary>
		/// The stage last play.
		/// </summary>
		public static int lastMisionPlay = -1;

		/// <summary>
		/// The floor root.
		/// </summary>
		public Transform[] floorRoot;

		/// <summary>
		/// The lock object.
		/// </summary>
		public LockObject[] lockObject;

		/// <summary>
		/// The pacman.
		/// </summary>
		public Transform pacman;

		/// <summary>
		/// The sliding panel.
		/// </summary>
		public SlidingPanelManager slidingPanel;

		DataInfoManager m_DataInfoManager;
		/// <summary>
		/// Maps a stage's Level to its button. It fills as the loads finish, so lookups made before
		/// the completion callback can miss.
		/// </summary>
		Dictionary<int, MissionButton> Stages;
		/// <summary>
		/// The number of buttons loaded so far. LoadMissionButtonCompelete compares it with the
		/// config's total stage count.
		/// </summary>
		int m_LoadedStageCount;
		#endregion

		#region INEER CLASS

		/// <summary>
		/// The lock overlay for one floor. The array is indexed by floor minus one, because the
		/// floor at index 0 is never locked.
		/// </summary>
		[System.Serializable]
		public struct LockObject
		{
				public GameObject root;
				public Text keyFruitCountText;
				public Text keyFruitNeedText;
		}
		#endregion

		#region FRAMEWORK UNITY

		protected override void Start ()
		{
				Instance = this;

				base.Start ();
				slidingPanel.isFLoor = true;
				m_DataInfoManager = GameManager.Instance.dataInfoManager;

				Init ();
				Show ();
				GameManager.Instance.uiManager.ShowTopPanelUI (transform.FindChild ("PanelUI"));

				slidingPanel.OnChangedPage += OnChangedPage;
				// This callback runs only after every stage button has loaded, because it needs
				// Stages to be complete.
				InitMissionButton (() => {
						Camera.main.cullingMask = -1;
						if (GameManager.Instance != null) {
								GameManager.Instance.sceneManager.FadeIn ();
						}
						// Assumes ten stages per page, with levels starting at 1. For example, -1
						// gives -2/10 = 0 (truncated), so page 0. 10 gives 9/10 = 0. 25 gives
						// 24/10 = 2.
						int page = Mathf.Max (0, (lastMisionPlay - 1) / 10);
						slidingPanel.FocusPage (page);
						GAManager.Instance.LogScreen (string.Format (SceneNameLog.Floor, page + 1));
						SetPosPacman ();

						// The buttons were added after the lock overlays, so the overlays are
						// moved back on top.
						foreach (var l in lockObject) {
								l.root.transform.SetAsLastSibling ();
						}

						CheckPush ();
				});
		}

		protected override void OnDestroy ()
		{
				base.OnDestroy ();
				Instance = null;
				slidingPanel.OnChangedPage -= OnChangedPage;
		}

		public override void AddListeners ()
		{
				base.AddListeners ();
		}

		public override void RemoveListeners ()
		{
				base.RemoveListeners ();
		}

		#endregion

		#region METHODS

		/// <summary>
		/// Raises the button setting_ click event.
		/// </summary>
		public void OnButtonSetting_Click ()
		{
				SoundManager.PlaySound (SoundName.Sound_CommonButton);
				GameManager.Instance.uiManager.ShowFullSettingUI (transform);
		}

		public void UnLock (int stage)
		{
				// stage must be a Level that has already loaded, because the dictionary indexer
				// throws otherwise.
				Stages [stage].UnLock ();
		}

		/// <summary>
		/// floor counts from 1 here. With three overlays, floor 2 hides overlay 1 and shows the
		/// current fruit count on overlay 2. The last floor has no next overlay to update.
		/// </summary>
		public void UnLockFloor (int floor)
		{
				lockObject [floor - 1].root.SetActive (false);
				if (floor < lockObject.Length) {
						lockObject [floor].keyFruitCountText.text = GameManager.Instance.dataInfoManager.playerData.fruitCount.ToString ();
				}

		}

		public void MovePacmanToMission (int stageLevel, System.Action complete)
		{
				MissionButton missionButton;

				// An unknown level does nothing, and complete is never called.
				if (Stages.TryGetValue (stageLevel, out missionButton)) {
						StartCoroutine (MovePacmanAsync (missionButton, complete));
						// The value is set at once, before the animation finishes.
						lastMisionPlay = stageLevel;
				}
		}

		void OnChangedPage (int index, int max)
		{
				GAManager.Instance.LogScreen (string.Format (SceneNameLog.Floor, index + 1));
		}

		void ShowInfo ()
		{
				// Skips opening a second information panel while one is already active.
				if (GameManager.Instance.uiManager.container.informationUI != null && GameManager.Instance.uiManager.container.informationUI.gameObject.activeInHierarchy) {
						Debug.Log ("showing");
				} else {
						GameManager.Instance.uiManager.ShowInformation (transform);
				}
		}

		public void CheckPush ()
		{
				// After one second, a pending push notification shows the info and clears its
				// flag. Otherwise the server is asked whether there is new information.
				GameManager.DoDelay (this, 1f, () => {
						if (PushNotification.hasNotification) {
								ShowInfo ();
								PushNotification.hasNotification = false;
						} else {
								WWWHelper.CheckNewInfomation (isNew => {
										if (isNew) {
												ShowInfo ();
										}
								});
						}
				});
		}

		#endregion

		void SetPosPacman ()
		{
				MissionButton missionButton;
				// Places the marker instantly, with no animation, at the same offset that
				// MovePacmanAsync ends on.
				if (lastMisionPlay != -1 && Stages.TryGetValue (lastMisionPlay, out missionButton)) {
						missionButton.transform.SetAsLastSibling ();
						pacman.SetParent (missionButton.transform, true);
						pacman.SetAsLastSibling ();
						pacman.transform.localPosition = new Vector3 (-58, 31, 0f);
				}
		}

		IEnumerator MovePacmanAsync (MissionButton missionButton, System.Action complete)
		{
				missionButton.transform.SetAsLastSibling ();
				foreach (var l in lockObject) {
						l.root.transform.SetAsLastSibling ();
				}
				pacman.SetParent (missionButton.transform, true);
				pacman.SetAsLastSibling ();
				var endPos = new Vector3 (-58, 31, 0f);
				// Each frame moves the marker 5×deltaTime of the remaining distance, about 8% at
				// 60 fps. It stops within 10 units and then snaps to endPos.
				while (Vector3.Distance (pacman.transform.localPosition, endPos) > 10f) {
						pacman.transform.localPosition = Vector3.Lerp (pacman.transform.localPosition, endPos, Time.deltaTime * 5f);
						yield return null;
				}
				pacman.transform.localPosition = endPos;
				complete ();
				yield return null;
		}

		void InitMissionButton (System.Action complete)
		{
				Stages = new Dictionary<int, MissionButton> ();
				GameConfigData config = m_DataInfoManager.gameConfigData;
				int max = config.FloorContainer.Length;
				// Every stage load gets the same complete. Only the load that finishes last calls
				// it.
				for (int i = 0; i < max; i++) {
						CreateFloor (i, config.FloorContainer [i], complete);
				}
		}

		void CreateFloor (int floor, FloorContainer floorData, System.Action complete)
		{
				int maxStage = floorData.StageContainer.Length;
				for (int i = 0; i < maxStage; i++) {
						CreateStage (floor, i, floorData, complete);
				}
		}

		void CreateStage (int floorIndex, int Stageindex, FloorContainer floorData, System.Action complete)
		{
				Transform root = floorRoot [floorIndex];
				StageContainer stage = floorData.StageContainer [Stageindex];


				LoaderHelper.CreateObject ("UI/FloorDishUI", (go) => {
						var missionButton = go.GetComponent<MissionButton> ();
						go.transform.SetParent (root, false);

						bool isLock = false;

						// Only the first stage of a floor after the first can be locked.
						if (floorIndex != 0 && Stageindex == 0) {
								isLock = CheckLock (floorIndex, floorData, stage);
						}

						missionButton.Init (stage, this, isLock, floorData);

						// Keyed by Level, not by position. A duplicate Level overwrites the
						// earlier button, but both loads are still counted.
						Stages [stage.Level] = missionButton;

						LoadMissionButtonCompelete (complete);
				});
		}

		void LoadMissionButtonCompelete (System.Action complete)
		{
				// complete fires once, on the last of the config's stage buttons.
				int stageCount = 0;
				// The total is recomputed on each call. With 3 floors of 10 stages, the 30th load
				// calls complete.
				foreach (FloorContainer floor in m_DataInfoManager.gameConfigData.FloorContainer) {
						stageCount += floor.StageContainer.Length;
				}
				if (++m_LoadedStageCount == stageCount) {
						complete ();
				}
		}

		bool CheckLock (int floorIndex, FloorContainer floorData, StageContainer stage)
		{
				
				// floorUnlock is compared with the 0-based floorIndex, so a floor is locked when
				// its index is greater than floorUnlock.
				if (GameManager.Instance.dataInfoManager.playerData.floorUnlock < floorIndex ) 
				{
						int fruitCount = GameManager.Instance.dataInfoManager.playerData.fruitCount;
						// Only the next floor to unlock shows the player's fruit count. With
						// floorUnlock 1, index 2 shows the count and index 3 shows 0.
						if (floorIndex > GameManager.Instance.dataInfoManager.playerData.floorUnlock + 1) {
								fruitCount = 0;
						}
						lockObject [floorIndex - 1].root.SetActive (true);
						lockObject [floorIndex - 1].keyFruitCountText.text = fruitCount.ToString ();
						lockObject [floorIndex - 1].keyFruitNeedText.text = "/" + floorData.NumberOfRequiredFruits.ToString ();
						lockObject [floorIndex - 1].root.transform.SetAsLastSibling ();


						return true;

				}
				return false;

		}

}
