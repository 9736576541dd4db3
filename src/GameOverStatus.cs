/// <summary>
/// Game end reasons; PlayerTurn raises NoWay when the pacman cannot move.
/// </summary>
public enum GameOverStatus
{
    None,
    Condition,
    NoWay,
    ColliderGhost,
}
