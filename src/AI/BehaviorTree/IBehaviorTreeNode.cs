/*
 * Declares Proc, the step each behaviour tree node runs for an owning character.
 */
namespace AI.BehaviorTree
{
    public interface IBehaviorTreeNode
    {
        /// <summary>
        /// 行为树的节点基类
        /// </summary>
        bool Proc(EntityCharacter theOwner);
    }
}
