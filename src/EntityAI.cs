/*
 * Pairs an AI with its owner character: it keeps a behaviour tree and a blackboard, and attaches
 * an ActorAI component to the owner's GameObject that refers back to it. The owner's GameObject
 * must exist at construction. Disable and Enable switch both the flag and that component.
 */
using UnityEngine;
using AI.BehaviorTree;

public class EntityAI // 此类和Ghost耦合时为了达到设计哲学
{
    protected EntityCharacter m_Owner;
    protected BehaviorTreeRoot m_Tree; // 人物基础行为树
    public AIBlackboard blackboard;
    protected bool m_Disable;

    protected ActorAI m_Actor;

    public EntityAI(EntityCharacter owner)
    {
        m_Owner = owner;
        m_Disable = false;
        AddActor();
        blackboard = new AIBlackboard();
    }

    public void Dispose()
    {
        m_Tree = null;
    }

    public void Disable()
    {
        m_Disable = true;
        m_Actor.enabled = false;
    }

    public void Enable()
    {
        m_Disable = false;
        m_Actor.enabled = true;
    }

	private float time;
    public void Update()
    {
        // When disabled, it does nothing; otherwise it runs at most once per 0.1 s of Time.time,
        // recording when it last ran.
        if (m_Disable || Time.time - time <= 0.1f)
            return;
        time = Time.time;
    }

    public void SetTree(BehaviorTreeRoot tree)
    {
        m_Tree = tree;
    }

    void AddActor()
    {
        var actor = m_Owner.GameObject.AddComponent<ActorAI>();
        actor.theEntity = this;
        m_Actor = actor;
    }
}
