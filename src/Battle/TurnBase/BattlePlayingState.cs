/*
 * Battle state that runs the turn cycle. It owns a TurnManager and starts it on Enter with the
 * current turn kind; after that, turn objects move play along through ChangeTurnType. It also
 * counts cookies eaten while a ghost could not be spawned, so the enemy turn can spawn one later.
 */
using System;
using UnityEngine;
using MidaNex.FSM;
using Mogo.Util;

namespace Battle.TurnBase
{
    public class BattlePlayingState : TurnBaseState
    {
        public int pacmanEatCookieInTurn { get; protected set; }

        private TurnManager m_TurnManager;
        private TurnType m_TurnType;

        // 构造方法
        public BattlePlayingState(TurnBaseBattleSystem turnBaseBattleSystem)
            :base(turnBaseBattleSystem)
        {
            m_TurnManager = new TurnManager(turnBaseBattleSystem);
            // A new battle starts on the player's turn, which Enter later hands to the
            // TurnManager.
            m_TurnType = TurnType.Player;
            EventDispatcher.TriggerEvent("PlayerTurn");
            pacmanEatCookieInTurn = 0;
        }

        public override void AddListeners()
        {
            base.AddListeners();
            EventDispatcher.AddEventListener("OnEatCookie", OnPacmanEatCookie);
        }

        public override void RemoveListeners()
        {
            base.RemoveListeners();
            EventDispatcher.RemoveEventListener("OnEatCookie", OnPacmanEatCookie);
        }

        #region base member function override

        public override void Enter(params System.Object[] args)
        {
            base.Enter(args);
            m_TurnManager.ChangeStatus(m_TurnType);
        }

        public override void Exit()
        {
            base.Exit();
            // Dispose runs every turn's Exit and empties the TurnManager's table, so later
            // ChangeStatus calls on it enter nothing.
            m_TurnManager.Dispose();
        }

        public override void Update()
        {
            base.Update();
        }

        #endregion

        public void ChangeTurnType(TurnType turn, params System.Object[] args)
        {
            m_TurnType = turn;
            if (turn == TurnType.Player)
            {
                EventDispatcher.TriggerEvent("PlayerTurn");
            }
            m_TurnManager.ChangeStatus(turn, args);
        }

        private void OnPacmanEatCookie()
        {
            // A cookie is counted only when a ghost already sits in the goal; otherwise a ghost is
            // created at once and nothing is counted.
            if (CheckSpawnGhost() == false)
            {
                pacmanEatCookieInTurn++;
            }
        }

        public void OnSpawnGhost()
        {
            // The enemy turn calls this after it spawns a ghost for a counted cookie, giving back
            // one count.
            pacmanEatCookieInTurn--;
        }

        private bool CheckSpawnGhost()
        {
            if (m_Owner.enemyManager.HasGhostInGoal())
            {
                return false;
            }
            // The new ghost is set idle unless it is in the IJIKE state.
            m_Owner.enemyManager.CreateGhost((ghost) =>
            {
                if (ghost.currentMotionState != MotionState.IJIKE)
                {
                    ghost.Idle();
                }
            });
            return true;
        }

        /// <summary>
        /// 获得轮到谁操作
        /// </summary>
        /// <returns></returns>
        public TurnType GetTurn()
        {
            return m_TurnType;
        }
    }
}
