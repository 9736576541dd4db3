/*
 * Character actor with a required collider, a fruit name and a barrier flag; its entity is cast to
 * EntityMouseFruit.
 */
using UnityEngine;

[RequireComponent(typeof(CircleCollider2D))]
public class ActorMouseFruit : ActorCharacter
{
	public ActorMouseFruit ()
	{
	}

    new public EntityMouseFruit GetEntity()
    {
		return m_theEntity as EntityMouseFruit;
    }

    public FruitName fruitName;
    public bool hasBarrier;

    public virtual void Eated()
    {
        gameObject.SetActive(false);
    }
}
