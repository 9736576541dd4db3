/*
 * Turn for the nusuttoMame enemy, built the same way as the mamezou turn. It acts only when its
 * current data is for the turn after the battle's turn count, then passes play to the enemy turn.
 */
using UnityEngine;

namespace Battle.TurnBase
{
    public class NusuttoMameTurn : BaseTurn
    {
        private BattleManager m_BattleManager;
        private EnemyManager m_EnemyManager;
        private MapManager m_MapManager;

        public NusuttoMameTurn(TurnBaseBattleSystem turnBaseBattleSystem)
            : base(turnBaseBattleSystem)
        {
            
        }

        public override void Enter(params object[] args)
        {
            base.Enter(args);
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

            // 移动干瘪豆
            if (m_EnemyManager.nusuttoMame != null)
            {
                var nusuttoMameConditionData = m_Owner.enemyManager.nusuttoMame.GetCurrentData();
                // Null data or a different turn number skips the move and goes straight to the
                // finish.
                if (nusuttoMameConditionData != null && nusuttoMameConditionData.turn == GameManager.Instance.battleManager.turnCount + 1)
                {
                    m_EnemyManager.nusuttoMame.Process(NusuttoMameFinished);
                    return;
                }
            }
            NusuttoMameFinished();
        }
        
        #region 移动干瘪豆
        private void NusuttoMameFinished()
        {
            // The enemy turn comes next whether or not the nusuttoMame moved.
            m_PlayingState.ChangeTurnType(TurnType.Enemy);
        }
        #endregion
    }
}
