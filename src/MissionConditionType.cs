/// <summary>
/// Mission condition kinds numbered 0 to 8, with None as zero.
/// </summary>
public enum MissionConditionType
{
    None = 0,
    Fruit = 1,
    Cookie = 2,
    PowerCookie = 3,
    Ghost = 4,
    MouseFruit = 5,
    Melon = 6,
    Gift = 7,
    Banana = 8,
}
