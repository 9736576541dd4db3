using System;

/// <summary>
/// One social login backend. Results are reported through the three delegates, which subclasses
/// invoke.
/// </summary>
public class BaseSocial
{
    public Action<bool> OnInitResult;
    public Action<LoginDataResult> OnLoginResult;
    public Action<InfoDataResult> OnGetInfoResult;

    public virtual void Init()
    {
    }

    public virtual bool IsInit()
    {
        return false;
    }

    public virtual bool IsLogined()
    {
        return false;
    }

    public virtual void Login()
    {
    }

    public virtual void GetInfo()
    {
    }

    public virtual void LogOut()
    {
    }
}
