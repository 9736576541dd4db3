/*
 * Wraps one child node set through Proxy; the base Proc passes the child's result through
 * unchanged, and subclasses alter it.
 */
namespace AI.BehaviorTree
{
    /**
     * @brief 装饰节点, 会影响下面的单个节点的行为.
     * 
     */

	public class DecoratorNode : IBehaviorTreeNode
	{
        protected IBehaviorTreeNode child;

		public DecoratorNode ()
		{
		}

        public virtual bool Proc(EntityCharacter theOwner)
        {
            return child.Proc(theOwner);
        }

        public void Proxy(IBehaviorTreeNode _child)
        {
            this.child = _child;
        }
	}
}
