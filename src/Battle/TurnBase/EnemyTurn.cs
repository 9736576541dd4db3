/*
 * Runs the enemies' turn. Ghosts get a strategy if they lack one, then each living ghost not in
 * the IJIKE state starts its move to its planned cell. A handle counter tracks unfinished moves.
 * When the last one reports, a ghost is spawned if cookies were counted and the goal is empty, and
 * the turn then ends by handing play back to the player.
 */
using UnityEngine;

namespace Battle.TurnBase
{
    public class EnemyTurn : BaseTurn
    {
        private int m_GhostHandleCount;
        private int m_CurGhostHandle;

        public EnemyTurn(TurnBaseBattleSystem turnBaseBattleSystem)
            : base(turnBaseBattleSystem)
        {
        }

        public override void AddListeners()
        {
            base.AddListeners();
        }

        public override void RemoveListeners()
        {
            base.RemoveListeners();
        }

        public override void Enter(params object[] args)
        {
            // Once the game is over the turn stops here, before listeners are added or any ghost
            // moves.
            if (GameManager.Instance.IsGameOver()) { return; }
            base.Enter(args);

            // 幽灵策略分配
            if (!m_Owner.enemyManager.HasStrategy())
            {
                m_Owner.enemyManager.DoStrategyForGhosts();
            }

            // The dispatch holds one handle of its own until every ghost is sent, so a move that
            // finishes inside MoveToCell cannot close the turn early.
            m_GhostHandleCount = 1;
            m_CurGhostHandle = 0;
            ProcessGhostHandler[] ghosts = m_Owner.enemyManager.GetProcess().ToArray();
            foreach (var ghost in ghosts)
            {
                // A dead ghost only counts down its remaining turns; at zero it revives but still
                // does not move this turn. Example: DieLeftTurn 2 revives it two enemy turns
                // later.
                if (ghost.ghost.currentMotionState == MidaNex.FSM.MotionState.DEAD)
                {
                    ghost.ghost.DieLeftTurn --;
                    if (ghost.ghost.DieLeftTurn == 0)
                    {
                        ghost.ghost.Revive();
                    }
                    continue;
                }
                if (ghost.ghost.currentMotionState == MidaNex.FSM.MotionState.IJIKE)
                {
                    continue;
                }
                // Each moving ghost adds one handle. Example: three movers give a count of 4, so
                // the turn ends after three move callbacks plus the release call below.
                m_GhostHandleCount++;
                ghost.ghost.OnFinishedMove += OnGhostFinishedMove;
                ghost.ghost.MoveToCell(ghost.nextCell);
            }
            if (m_GhostHandleCount > 1)
            {
                SoundManager.PlaySoundLoop(SoundName.Sound_GhostMove);
            }
            // 考虑到幽灵全死的情况, 直接走流程
            // Releases the dispatch's handle: with no ghost to move, this finishes at once; null
            // skips the unsubscribe.
            OnGhostFinishedMove(null);
        }

        private void OnGhostFinishedMove(EntityCharacter character)
        {
            if (character != null)
            {
                character.OnFinishedMove -= OnGhostFinishedMove;
            }
            
            if (++m_CurGhostHandle >= m_GhostHandleCount)
            {
                // The spawn callback is what ends the turn, so EndTurn and the count decrement run
                // only once the ghost has been created.
                if (m_PlayingState.pacmanEatCookieInTurn > 0 && !GameManager.Instance.battleManager.mapManager.IsGoalHasGhost())
                {
                    m_Owner.enemyManager.CreateGhost((ghost)=> {
                        if (ghost.currentMotionState != MidaNex.FSM.MotionState.IJIKE)
                        {
                            ghost.Idle();
                        }
                        EndTurn();
                        m_PlayingState.OnSpawnGhost();
                    });
                }
                else
                {
                    EndTurn();
                }
            }
        }

        private void EndTurn()
        {
            // Order of ending: stop the move sound, end the battle manager's and enemy manager's
            // turns, then switch to the player's turn last.
            SoundManager.StopSoundLoop(SoundName.Sound_GhostMove);
            GameManager.Instance.battleManager.EndTurn();
            m_Owner.enemyManager.EndTurn();
            m_PlayingState.ChangeTurnType(TurnType.Player);
        }
    }
}
