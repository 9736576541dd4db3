/// <summary>
/// Level load progress from None to Completed, numbered 0 to 3.
/// </summary>
public enum eLoadLevelState
{
    None = 0,
    Start = 1,
    Loading = 2,
    Completed = 3,
}
