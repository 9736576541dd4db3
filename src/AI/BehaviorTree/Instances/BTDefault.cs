/*
 * Builds a fixed behaviour tree: the root holds one selector node, which in turn holds one empty
 * sequence node.
 */
using UnityEngine;

namespace AI.BehaviorTree.Instances
{
    public class BTDefault : BehaviorTreeRoot
    {
        public BTDefault()
        {
            //root
            var firstChild = new SelectorNode();
            AddChild(firstChild);

            //first
            var firstFirstChild = new SequenceNode();
            firstChild.AddChild(firstFirstChild);
        }
    }
}
