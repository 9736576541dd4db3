/*
 * Maps BaseSocial onto the static FacebookLogin calls. Init, Login and GetInfo start asynchronous
 * SDK calls, and each reports back through its own delegate when one is set. IsInit, IsLogined and
 * LogOut read or act on the SDK directly.
 */
using Facebook;

/// <summary>
/// Facebook login. The SDK's state is global, so a new instance sees an earlier Init and session.
/// </summary>
public class FacebookSocial : BaseSocial
{
    public override void Init()
    {
        base.Init();
        FacebookLogin.Init(() =>
        {
            if (OnInitResult != null)
                OnInitResult(FacebookLogin.IsInitialized);
        });
    }

    public override bool IsInit()
    {
        return FacebookLogin.IsInitialized;
    }

    public override bool IsLogined()
    {
        return FacebookLogin.IsLoggedIn;
    }

    public override void Login()
    {
        base.Login();
        FacebookLogin.Login(user =>
        {
            LoginDataResult result = new LoginDataResult();
            // A null user marks failure, and userName and token then keep their defaults.
            result.success = user != null;
            if (user != null)
            {
                result.userName = user.name;
                result.token = user.token;
            }

            if (OnLoginResult != null)
                OnLoginResult(result);
        });
    }

    public override void GetInfo()
    {
        base.GetInfo();
        FacebookLogin.GetProfile(user =>
        {
            InfoDataResult result = new InfoDataResult();
            // Same rule as Login: with no user, id, userName and token stay unset.
            result.success = user != null;
            if (user != null)
            {
                result.id = user.id;
                result.userName = user.name;
                result.token = user.token;
            }

            if (OnGetInfoResult != null)
                OnGetInfoResult(result);
        });
    }

    public override void LogOut()
    {
        FacebookLogin.LogOut();
    }
}
