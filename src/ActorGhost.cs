/// <summary>
/// Ghost actor returning its entity cast to EntityGhost, or null.
/// </summary>
public class ActorGhost : ActorCharacter
{
	public ActorGhost ()
	{
	}

    new public EntityGhost GetEntity()
    {
        return m_theEntity as EntityGhost;
    }
}
