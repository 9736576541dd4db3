using System.Collections.Generic;

/// <summary>
/// Store product id to lollipops granted. The order is the shop's button order: 350, 215, 105, 50.
/// </summary>
public static class Products
{
    public static Dictionary<string, int> Items = new Dictionary<string, int>
    {
        { "lollipop_350", 350 },
        { "lollipop_215", 215 },
        { "lollipop_105", 105 },
        { "lollipop_50", 50 },
    };
}
