/*
 * State for the end of a battle; each override only calls its base implementation, so entering,
 * updating or leaving it adds nothing here.
 */
namespace Battle.TurnBase
{
	public class BattleEndState : TurnBaseState
	{
		public BattleEndState (TurnBaseBattleSystem turnBaseBattleSystem) : base(turnBaseBattleSystem)
		{
		}

		public override void AddListeners()
		{
			base.AddListeners ();

		}

		public override void RemoveListeners()
		{
			base.RemoveListeners ();

		}

		public override void Enter(params object[] args)
		{
			base.Enter (args);

		}

		public override void Exit()
		{
			base.Exit ();

		}
	
		public override void Update()
		{
			base.Update();


		}
	}
}
