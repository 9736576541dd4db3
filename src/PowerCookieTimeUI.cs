/*
 * A banner that slides in along beginPos, showPos and hidePos. After a short delay it plays a
 * sound chosen by isPowerCookie, and it hides 1.5 s after Init. In the power cookie variant, a
 * looping ghost sound starts one second after the hide.
 */
using UnityEngine;
using DG.Tweening;

public class PowerCookieTimeUI : UIBase
{
		#region Fields
		public float timeShow = 0.5f;

		public float timeHide = 0.2f;

		public Vector3 beginPos;

		public Vector3 showPos;

		public Vector3 hidePos;

		public RectTransform slideObject;

		public bool isPowerCookie = false;
		#endregion

		#region Framework Unity

        protected override void Start()
        {
            base.Start();
        }

		#endregion

		#region Mono

		public override void Init ()
		{
				base.Init ();
				SetUIStyle (new UIStyle.MovementObjectStyleUI (this, slideObject, beginPos, showPos, hidePos));
				// The hide timer starts here in Init, not at the end of the slide.
				OnMoveFinished ();
				if (isPowerCookie) 
				{
						// The power cookie sound plays after 0.1 s, and the other sound after 0.15
						// s.
						PlaySoundDelay (SoundName.Sound_PowerCookieTime, 0.1f);
				} 
				else 
				{
						PlaySoundDelay (SoundName.Sound_Mamezou_Nustumame_Time, 0.15f);
				}
				
		}

		void OnMoveFinished()
		{
				GameManager.DoDelay (GameManager.Instance, 1.5f, () => {
						
						Hide();
						if ( isPowerCookie) 
						{
							GameManager.DoDelay (GameManager.Instance, 1f, () => {
									SoundManager.PlaySoundLoop (SoundName.Sound_GhostIjike);
							});
						}
				});
		}

		public void OnClicked()
		{
				
		}

		void PlaySoundDelay (string soundName, float delay)
		{
				GameManager.DoDelay (GameManager.Instance, delay, () => {
						SoundManager.PlaySound (soundName);
				});
		}

		#endregion
}
