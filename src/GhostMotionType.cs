/// <summary>
/// Animator "Action" values of Mamezou and NusuttoMame.
/// </summary>
public enum GhostMotionType
{
    DEFAULT = 8,
    PROCESS = 9,
    STEAL = 10,
    PUT = 11,
}
