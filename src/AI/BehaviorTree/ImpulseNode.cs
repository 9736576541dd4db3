/*
 * Holds a child set through Proxy, yet its base Proc returns true without running that child.
 */
namespace AI.BehaviorTree
{
	public class ImpulseNode : IBehaviorTreeNode
	{
        protected IBehaviorTreeNode child;

		public ImpulseNode ()
		{
		}

        public virtual bool Proc(EntityCharacter theOwner)
        {
            return true;
        }

        public void Proxy(IBehaviorTreeNode _child)
        {
            this.child = _child;
        }
	}
}
