/*
 * Decorator whose Proc returns its child's result as given.
 */
namespace AI.BehaviorTree
{
	public class Success : DecoratorNode
	{
		public Success ()
		{
		}

        public override bool Proc(EntityCharacter theOwner)
        {
            return child.Proc(theOwner);
        }

	}
}
