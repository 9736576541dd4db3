namespace AI.BehaviorTree
{
    /**
     * @brief 行为节点：是在有需求回应时, 作出的一类行为, 如移动, 随机转向, 等待, 死亡等行为
     * 
     */

	public class ActionNode : IBehaviorTreeNode
	{
		public ActionNode ()
		{
		}

        /// <summary>
        /// Fails by default until a subclass supplies the action.
        /// </summary>
        public virtual bool Proc(EntityCharacter theOwner)
        {
            return false;
        }
	}
}
