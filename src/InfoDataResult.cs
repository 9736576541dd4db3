/// <summary>
/// Result record with a success flag, id, user name and token.
/// </summary>
public struct InfoDataResult
{
    public bool success;
    public string id;
    public string userName;
    public string token;
}
