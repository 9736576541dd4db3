/// <summary>
/// Hero Animator "Action" values for power and winning.
/// </summary>
public enum MotionTypeBaseEntityCharacter
{
    DEFAULT = 12,
    Power = 13,
    UnPower = 14,
    Win = 15,
}
