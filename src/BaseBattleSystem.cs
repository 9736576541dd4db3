/*
 * Base for a battle system: constructing it creates a "_ActorBattle" GameObject whose ActorBattle
 * component refers back to this system, then registers listeners, which Dispose removes.
 */
using UnityEngine;

public class BaseBattleSystem : IEventManager
{
    protected ActorBattle m_Actor;
    // Use this for initialization
    public BaseBattleSystem()
    {
        var go = new GameObject("_ActorBattle");
        m_Actor = go.AddComponent<ActorBattle>();
        m_Actor.theEntity = this;
        AddListeners();
    }

    virtual internal void Dispose()
    {
        RemoveListeners();
    }

    public virtual void AddListeners()
    {
    }

    public virtual void RemoveListeners()
    {
    }

    public virtual void OnEnter()
    {
    }

    public virtual void OnEnd()
    {
    }

    public virtual void Update()
    {
    }
}
