/*
 * Base actor that holds an EntityParent set through SetEntity, forwards each frame's Update to it
 * and calls OnDestroyModel when destroyed.
 */
using UnityEngine;

public class ActorParent : MonoBehaviour
{
    protected EntityParent m_theEntity;

    public ActorParent()
    {
    }

    public virtual void SetEntity(EntityParent entity)
    {
        m_theEntity = entity;
    }

    public EntityParent GetEntity()
    {
        return m_theEntity;
    }

    protected virtual void Start()
    {
        
    }

    protected virtual void Update()
    {
        // Nothing runs until SetEntity is called.
        if (m_theEntity != null)
            m_theEntity.Update();
    }

    protected virtual void OnDestroy()
    {
        if (m_theEntity != null)
            m_theEntity.OnDestroyModel();
    }
}
