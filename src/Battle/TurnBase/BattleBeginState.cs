/*
 * Runs the opening of a battle as a chain of callbacks and coroutines. It creates the pacman and
 * focuses the camera on it, then creates and pools the ghosts. If the map has them, it announces
 * and creates the Mamezou and then the NusuttoMame, one after the other. Each step starts only
 * from the previous step's callback, so the order is fixed. The chain ends by panning over the
 * whole map with a ready-go prompt. Half a second after that pan finishes, the battle system
 * switches to Playing. All coroutines run on GameManager.Instance.
 */
using System.Collections;
using Mogo.Util;
using UnityEngine;

namespace Battle.TurnBase
{
	public class BattleBeginState : TurnBaseState
	{
		public BattleBeginState (TurnBaseBattleSystem turnBaseBattleSystem) : base(turnBaseBattleSystem)
		{
		}

		public override void Enter(params object[] args)
		{
			base.Enter(args);
            CreatePacMan();
		}

        void CreatePacMan()
        {
            m_Owner.playerManager.CreatePacman(() =>
            {
                PanCamera.Instance.ForceFocusToPacman();
                CreateGhost();
            });
        }

        void CreateGhost()
        {
            m_Owner.enemyManager.CreateAndPoolAllGhost(() =>
            {
				m_Owner.enemyManager.CreateGhost((ghost) => {
					ghost.Idle();
                    GamePlayUI.Instance.FadeIn();
					GameManager.Instance.StartCoroutine(CreateMamezou());
				});


            });
        }

        IEnumerator CreateMamezou()
        {
            if (m_Owner.enemyManager.HasMamezou())
            {
                yield return new WaitForSeconds(0.25f);
                // The Mamezou is created only after its time announcement is hidden, and only then
                // does the NusuttoMame step begin.
                GameManager.Instance.uiManager.ShowMamezouTime(GamePlayUI.Instance.transform.GetChild(0), (obj) =>
                {
                    obj.OnHide += () =>
                    {
                        m_Owner.enemyManager.CheckAndCreateMamezou((ghost) =>
                        {
                            GameManager.Instance.StartCoroutine(CreateNusuttoMame());
                        });
                    };
                });
            }
            else
            {
                GameManager.Instance.StartCoroutine(CreateNusuttoMame());
            }
        }

        IEnumerator CreateNusuttoMame()
        {
            if (m_Owner.enemyManager.HasNusuttoMame())
            {
                yield return new WaitForSeconds(0.25f);
                GameManager.Instance.uiManager.ShowNusuttoMameTime(GamePlayUI.Instance.transform.GetChild(0), (obj) =>
                {
                    obj.OnHide += () =>
                    {
                        m_Owner.enemyManager.CheckAndCreateNusuttoMame((ghost) =>
                        {
                            ViewMap();
                        });
                    };
                });
            }
            else
            {
                ViewMap();
            }
        }

        public void ViewMap()
        {
            // With no PanCamera instance nothing is subscribed, so OnFinishedViewMap never runs
            // and the state never moves to Playing.
            if (PanCamera.Instance != null)
            {
                PanCamera.Instance.EventFinishedViewMap += OnFinishedViewMap;
                PanCamera.Instance.ViewAllMap();

                GameManager.Instance.uiManager.ShowReadyGo(GamePlayUI.Instance.transform, null);
            }
        }

        public void OnFinishedViewMap()
        {
            // Unsubscribing first keeps a later full-map view from starting the switch to Playing
            // again.
            PanCamera.Instance.EventFinishedViewMap -= OnFinishedViewMap;
            GameManager.Instance.StartCoroutine(ChangeToPlayAsync());

        }

        IEnumerator ChangeToPlayAsync()
        {
            yield return new WaitForSeconds(0.5f);
            m_Owner.ChangeStatus(BattleState.Playing);
        }  
	}
}
