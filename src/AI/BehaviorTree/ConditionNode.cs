/*
 * Base for condition checks; subclasses override Proc, which reports false otherwise.
 */
namespace AI.BehaviorTree
{
    /**
     * @brief 判断节点：用于进行一类判断, 通常用于提供判断, 做数据简短分析
     * 
     */
	public class ConditionNode : IBehaviorTreeNode
	{
		public ConditionNode ()
		{
		}

        public virtual bool Proc(EntityCharacter theOwner)
        {
            return false;
        }
	}
}
