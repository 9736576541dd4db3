/// <summary>
/// Turn kinds; TurnManager maps every kind except None to a turn object.
/// </summary>
public enum TurnType
{
    None,
    Player,
    Enemy,
    MouseFruit,
    MamezouTurn,
    NusuttoMameTurn,
}
