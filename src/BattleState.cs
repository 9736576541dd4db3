/// <summary>
/// Battle phases; the turn system enters Begin first.
/// </summary>
public enum BattleState
{
    None,
    Begin,
    Playing,
    Pause,
    End,
}
