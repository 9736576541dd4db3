/// <summary>
/// Character kinds: the pacman, four ghost colours and three others.
/// </summary>
public enum CharacterType
{
    Pacman,
    BlueGhost,
    GreenGhost,
    PinkGhost,
    PurpleGhost,
    MouseFruit,
    Mamezou,
    NusuttoMame,
}
