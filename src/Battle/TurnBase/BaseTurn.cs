/*
 * Base class for one turn phase, held and switched by TurnManager. Enter registers listeners,
 * resets the process counter and caches the battle's Playing state, so subclasses can call
 * ChangeTurnType on it. Exit removes the listeners. The listener hooks and Update are empty here
 * for subclasses to override.
 */
using UnityEngine;

namespace Battle.TurnBase
{
    public class BaseTurn : IEventManager
    {
        protected TurnBaseBattleSystem m_Owner;
        protected int m_ProcessCount;
        protected BattlePlayingState m_PlayingState;
        
        public BaseTurn(TurnBaseBattleSystem turnBaseBattleSystem)
        {
            m_Owner = turnBaseBattleSystem;
        }

        #region IEventManager implementation

        public virtual void Enter(object[] args)
        {
            AddListeners();
            m_ProcessCount = 0;
            m_PlayingState = (BattlePlayingState)m_Owner.m_BattleStateManager.GetState(BattleState.Playing);
        }

        public virtual void Update()
        {

        }

        public virtual void Exit()
        {
            RemoveListeners();
        }

        public virtual void AddListeners()
        {

        }

        public virtual void RemoveListeners()
        {

        }

        #endregion
    }
}
