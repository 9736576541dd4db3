/*
 * Runs children in order, stopping at the first false; returns true only if none fail, even when
 * empty.
 */
namespace AI.BehaviorTree
{
	public class SequenceNode : CompositeNode
	{
		public SequenceNode ()
		{
		}

        public override bool Proc(EntityCharacter theOwner)
        {
            foreach (IBehaviorTreeNode node in children)
                if ( !node.Proc(theOwner) ) 
                    return false;

            return true;
        }
	}
}
