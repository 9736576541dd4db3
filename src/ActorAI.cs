/*
 * Unity component that drives an AI entity: it forwards each frame's Update to the held EntityAI
 * subtype and disposes it when destroyed.
 */
using UnityEngine;

public class ActorAI : ActorAI<EntityAI>
{
    public ActorAI()
    {
        
    }


}

public class ActorAI<T> : MonoBehaviour where T: EntityAI
{
    private T m_theEntity;

    public T theEntity
    {
        set
        { 
            this.m_theEntity = value;
        }
        get
        {
            return this.m_theEntity;
        }
    }

    virtual public EntityAI GetEntity()
    {
        return this.m_theEntity;
    }

    /// <summary>
    /// The entity must be assigned before the first frame.
    /// </summary>
    protected virtual void Update()
    {
        m_theEntity.Update();
    }

    protected virtual void OnDestroy()
    {
        m_theEntity.Dispose();
    }
}
