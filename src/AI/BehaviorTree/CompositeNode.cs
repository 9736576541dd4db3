/*
 * Base for nodes that hold an ordered child list; subclasses override Proc to walk the children in
 * insertion order, while this base Proc returns true without visiting any.
 */
using System.Collections.Generic;

namespace AI.BehaviorTree
{
    /**
     * @brief 复合节点, 基本为逻辑节点, 如selector, sequence等
     * 
     */
	public class CompositeNode : IBehaviorTreeNode
	{
        /// <summary>
        /// The order of AddChild calls is the evaluation order.
        /// </summary>
        protected List<IBehaviorTreeNode> children = new List<IBehaviorTreeNode>();

		public CompositeNode ()
		{
		}

        public virtual bool Proc(EntityCharacter theOwner)
        {
            return true;
        }

        public void AddChild(IBehaviorTreeNode _node)
        {
            children.Add(_node);
        }

        public void DelChild(IBehaviorTreeNode _node)
        {
            children.Remove(_node);
        }

        public void ClearChildren()
        {
            children.Clear();
        }
	}
}
