/*
 * Battle system for the turn-based mode. It builds a BattleStateManager bound to itself and takes
 * the player and enemy managers from the GameManager, so turns reach them through it. Entering
 * starts the Begin state, Update forwards to the state manager every frame, and Dispose releases
 * the state manager before the base class.
 */
using UnityEngine;

namespace Battle.TurnBase
{
    public class TurnBaseBattleSystem : BaseBattleSystem
    {
        public BattleStateManager m_BattleStateManager;
        public PlayerManager playerManager;
        public EnemyManager enemyManager;
        
        public TurnBaseBattleSystem()
        {
            m_BattleStateManager = new BattleStateManager(this);
            // Both managers are read once at construction; if GameManager later holds different
            // instances, these fields do not follow.
            playerManager = GameManager.Instance.playerManager;
            enemyManager = GameManager.Instance.battleManager.enemyManager;
        }

        #region base member function

        #region override base member function
        
        internal override void Dispose()
        {
            m_BattleStateManager.Dispose();
            base.Dispose();
        }

        public override void AddListeners()
        {
            base.AddListeners();
        }

        public override void RemoveListeners()
        {
            base.RemoveListeners();
        }

        public override void OnEnter()
        {
            base.OnEnter();
            ChangeStatus(BattleState.Begin);
        }

        public override void OnEnd()
        {
            base.OnEnd();
        }

        public override void Update()
        {
            base.Update();
            m_BattleStateManager.Update();
        }

        #endregion

        public void ChangeStatus(BattleState battleState)
        {
            m_BattleStateManager.ChangeStatus(battleState);
        }

        public BaseBattleState GetState(BattleState state)
        {
            return m_BattleStateManager.GetState(state);
        }

        #endregion
    }
}
