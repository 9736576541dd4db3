/*
 * Wraps a single tree node; AddChild replaces it rather than appending, and Proc returns that
 * node's result.
 */
namespace AI.BehaviorTree
{
	public class BehaviorTreeRoot : IBehaviorTreeNode
	{
        public IBehaviorTreeNode root;

		public BehaviorTreeRoot ()
		{
		}

        public bool Proc(EntityCharacter theOwner)
        {
            return root.Proc(theOwner);
        }

        public void AddChild(IBehaviorTreeNode root)
        {
            this.root = root;
        }
	}
}
