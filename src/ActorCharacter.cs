/*
 * Actor that returns its entity cast to EntityCharacter, or null.
 */
using UnityEngine;

public class ActorCharacter : ActorParent
{
	public ActorCharacter ()
	{
	}

    new public EntityCharacter GetEntity()
    {
        return m_theEntity as EntityCharacter;
    }
}
