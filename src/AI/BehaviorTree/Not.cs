/*
 * Decorator that inverts its child's result: true becomes false.
 */
namespace AI.BehaviorTree
{
	public class Not : DecoratorNode
	{
		public Not ()
		{
		}

        public override bool Proc(EntityCharacter theOwner)
        {
            return !child.Proc(theOwner);
        }
	}
}
