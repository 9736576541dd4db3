/*
 * Turn for the mamezou enemy. It moves only when its current data names the turn after the
 * battle's present turn count. Either way, play then passes to NusuttoMameTurn.
 */
using UnityEngine;

namespace Battle.TurnBase
{
    public class MamezouTurn : BaseTurn
    {
        private BattleManager m_BattleManager;
        private EnemyManager m_EnemyManager;
        private MapManager m_MapManager;

        public MamezouTurn(TurnBaseBattleSystem turnBaseBattleSystem)
            : base(turnBaseBattleSystem)
        {
            
        }

        public override void Enter(params object[] args)
        {
            base.Enter(args);
            // The managers are looked up on the first Enter and kept afterwards.
            if (m_BattleManager == null)
            {
                m_BattleManager = GameManager.Instance.battleManager;
            }
            if (m_EnemyManager == null)
            {
                m_EnemyManager = m_BattleManager.enemyManager;
            }
            if (m_MapManager == null)
            {
                m_MapManager = m_BattleManager.mapManager;
            }

            // 移动豆怪
            if (m_EnemyManager.mamezou != null)
            {
                var mameConditionData = m_Owner.enemyManager.mamezou.GetCurrentData();
                // Example: with turnCount 4, data for turn 5 makes it act now, and Process calls
                // OnMamezouFinished when done; null data or any other turn skips straight to the
                // finish.
                if (mameConditionData != null && mameConditionData.turn == GameManager.Instance.battleManager.turnCount + 1)
                {
                    m_EnemyManager.mamezou.Process(OnMamezouFinished);
                    return;
                }
            }
            OnMamezouFinished();
        }
        private void OnMamezouFinished()
        {
            m_PlayingState.ChangeTurnType(TurnType.NusuttoMameTurn);
        }
    }
}
