/// <summary>
/// Two web view orientations: Portrait and LandScape.
/// </summary>
public enum UniWebViewOrientation
{
    Portrait,
    LandScape
}
