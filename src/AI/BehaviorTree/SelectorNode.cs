/*
 * Runs children in order and stops at the first that returns true; an empty list returns false.
 */
namespace AI.BehaviorTree
{
	public class SelectorNode : CompositeNode
	{
		public SelectorNode ()
		{
		}

        public override bool Proc(EntityCharacter theOwner)
        {
            foreach (IBehaviorTreeNode node in children)
                if (node.Proc(theOwner)) return true;

            return false;
        }
	}
}
