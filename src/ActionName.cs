/// <summary>
/// Values of the Animator "Action" int shared by every character. 4 and 5 are the random idle
/// variants (MotionState), so no constant here or in PacmanAnim, GhostMotionType or
/// MotionTypeBaseEntityCharacter uses them.
/// </summary>
public static class ActionName
{
    public const int Idle = 0;
    public const int Die = 1;
    public const int Drop = 2;
    public const int Ijike = 3;
}
