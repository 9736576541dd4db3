/*
 * State for a paused battle; each override only calls its base implementation, so entering,
 * updating or leaving it adds nothing here.
 */
namespace Battle.TurnBase
{
	public class BattlePauseState : TurnBaseState
	{
		public BattlePauseState (TurnBaseBattleSystem turnBaseBattleSystem) : base(turnBaseBattleSystem)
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
