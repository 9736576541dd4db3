/// <summary>
/// Fruit variants: Normal, Wrapping, Invisible, Countting and Mouse.
/// </summary>
public enum FruitSpecial
{
    Normal,
    Wrapping,
    Invisible,
    Countting,
    Mouse,
}
