/// <summary>
/// Screen names sent to analytics. Floor, Intro and Tutorial take a 1-based page; Play takes the
/// floor and the mission 1..10.
/// </summary>
public static class SceneNameLog
{
    /// <summary>
    /// Names without a format item are sent as they stand. Being const, any of these can also serve
    /// as a switch case label.
    /// </summary>
    public const string Splash = "Splash";
    public const string Home = "Home";
    public const string Home2 = "Home2";
    /// <summary>
    /// {0} is a composite format item filled by string.Format: page 2 gives Intro2.
    /// </summary>
    public const string Intro = "Intro{0}";
    public const string Tutorial = "Tutorial{0}";
    public const string Floor = "Floor{0}";
    /// <summary>
    /// Floor first, then mission: string.Format(Play, 2, 10) gives Play2-10, and the dash keeps the
    /// two numbers apart.
    /// </summary>
    public const string Play = "Play{0}-{1}";

    /// <summary>
    /// These names carry no format item, so string.Format would return them unchanged.
    /// </summary>
    public const string MissionInfo = "MissionInfo";
    public const string MissionInfoNotHeart = "MissionInfoNotHeart";
    public const string BuyHeart = "BuyHeart";
    public const string BuyKey = "BuyKey";
    public const string GetKey = "GetKey";
    public const string GetLollipop = "GetLollipop";
    public const string LollipopShop = "LollipopShop";
    public const string ItemShop = "ItemShop";
    public const string ItemInfo = "ItemInfo";
    public const string ViewAds = "ViewAds";
    public const string BattleSetting = "BattleSetting";
    public const string StageClear = "StageClear";
    public const string StageClearGetItem = "StageClearGetItem";
    public const string StageOver = "StageOver";
    public const string Share = "Share";

    public const string Information = "Information";
    public const string Contact = "Contact";
    public const string PrivatePolicy = "PrivatePolicy";
    public const string TermOfUse = "TermOfUse";
    public const string TradeLaw = "TradeLaw";
    public const string Company = "Company";
}
