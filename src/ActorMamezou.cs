/// <summary>
/// Ghost actor returning its entity cast to EntityMamezou, or null.
/// </summary>
public class ActorMamezou : ActorGhost
{
	public ActorMamezou ()
	{
	}

    new public EntityMamezou GetEntity()
    {
        return m_theEntity as EntityMamezou;
    }
}
