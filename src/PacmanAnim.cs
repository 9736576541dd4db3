/// <summary>
/// Hero Animator "Action" values for the gummy candy item.
/// </summary>
public static class PacmanAnim
{
    public const int GummyCandy = 6;
    public const int DeGummyCandy = 7;
}
