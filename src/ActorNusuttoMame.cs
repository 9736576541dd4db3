/// <summary>
/// Ghost actor returning its entity cast to EntityNusuttoMame, or null.
/// </summary>
public class ActorNusuttoMame : ActorGhost
{
	public ActorNusuttoMame ()
	{
	}

    new public EntityNusuttoMame GetEntity()
    {
        return m_theEntity as EntityNusuttoMame;
    }
}
