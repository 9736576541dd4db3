/*
 * Maps each battle phase to one state object built by BattleStateSet, so all four states share one
 * battle system. The current state starts as None.
 */
using System.Collections.Generic;

namespace Battle.TurnBase
{
    public class BattleStateManager : BaseBattleStateManager
    {
        private BattleStateSet m_BattleStateSet;

        public BattleStateManager(TurnBaseBattleSystem turnbaseBattleSystem)
        {
            m_BattleStateSet = new BattleStateSet(turnbaseBattleSystem);
            m_theFSM = new Dictionary<BattleState, BaseBattleState>();
            m_theFSM[BattleState.Begin] = m_BattleStateSet.beginState;
            m_theFSM[BattleState.Playing] = m_BattleStateSet.playingState;
            m_theFSM[BattleState.Pause] = m_BattleStateSet.pauseState;
            m_theFSM[BattleState.End] = m_BattleStateSet.endState;

            curstate = BattleState.None;

        }

        public BaseBattleState GetState(BattleState state)
        {
            // This uses the dictionary indexer, so asking for None, which has no entry, throws
            // KeyNotFoundException.
            return m_theFSM[state];
        }
    }
}
