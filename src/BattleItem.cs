/// <summary>
/// Battle items; PlayerTurn places BarrierJelly on a touched cell.
/// </summary>
public enum BattleItem
{
    None,
    BarrierJelly,
    GummyCandy,
    MeringueCookie,
}
