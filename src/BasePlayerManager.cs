/// <summary>
/// No-op turn hooks; FinishedTurn always reports the turn as finished.
/// </summary>
public class BasePlayerManager
{
    public virtual void Dispose()
    {
    }

    public virtual void EndTurn()
    {
    }

    public virtual bool FinishedTurn()
    {
        return true;
    }
}
