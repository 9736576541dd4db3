/// <summary>
/// Lists three account kinds: Guest, Facebook and Twitter.
/// </summary>
public enum AccountType
{
    Guest,
    Facebook,
    Twitter,
}
