/// <summary>
/// Fruit and cookie kinds with fixed values from 0 to 10.
/// </summary>
public enum FruitName
{
    Cookie = 0,
    PowerCookie = 1,
    Banana = 2,
    Cherry = 3,
    Gift = 4,
    Melon = 5,
    Mouse = 6,
    Orange = 7,
    Strawberry = 8,
    GiftFruit = 9,
    GiftGhost = 10,
}
