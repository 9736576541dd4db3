/// <summary>
/// Result record with a success flag, user name and token.
/// </summary>
public struct LoginDataResult
{
    public bool success;
    public string userName;
    public string token;
}
