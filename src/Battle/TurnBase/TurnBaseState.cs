/*
 * Base for battle states, keeping the owning battle system in m_Owner.
 */
using Mogo.Util;

namespace Battle.TurnBase
{
	public abstract class TurnBaseState : BaseBattleState
	{
		protected TurnBaseBattleSystem m_Owner;

		public TurnBaseState (TurnBaseBattleSystem turnBaseBattleSystem)
		{
			m_Owner = turnBaseBattleSystem;
		}

	}

}
