/*
 * Front for a social login backend chosen by account type. Init builds a Facebook or Twitter
 * backend, subscribes to its init, login and info events and forwards them to the public
 * callbacks. Login and GetInfo are then called on that backend, and Dispose unsubscribes.
 */
using System;

public class SocialManager
{
    public Action<bool> OnInitResult;
    public Action<LoginDataResult> OnLoginResult;
    public Action<InfoDataResult> OnGetInfoResult;
    private AccountType m_AccountType;
    private BaseSocial m_Social;

    public SocialManager()
    {

    }

    public void Init(AccountType type)
    {
        // A second Init drops the earlier backend and its handlers.
        Dispose();
        m_Social = null;
        m_AccountType = type;
        // Any other account type leaves m_Social null. In that case no result callback fires, and
        // IsInit and IsLogined report false.
        switch (m_AccountType)
        {
            case AccountType.Facebook:
                m_Social = new FacebookSocial();
                break;
            case AccountType.Twitter:
                m_Social = new TwitterSocial();
                break;
            default:
                break;
        }

        if (m_Social != null)
        {
            m_Social.OnInitResult += InitCallback;
            m_Social.OnLoginResult += LoginCallback;
            m_Social.OnGetInfoResult += GetInfoCallback;

            // A backend that is already initialized reports success synchronously, so OnInitResult
            // fires before Init returns. Callers should set the callbacks before calling Init.
            if(!m_Social.IsInit())
                m_Social.Init();
            else
                InitCallback(true);
        }
    }

    public void Dispose()
    {
        // Only detaches the handlers. The backend reference stays set.
        if (m_Social != null)
        {
            m_Social.OnInitResult -= InitCallback;
            m_Social.OnLoginResult -= LoginCallback;
            m_Social.OnGetInfoResult -= GetInfoCallback;
        }
    }

    public void Login()
    {
        // Requires a successful Init with a supported type first, since m_Social is used without a
        // null check.
        m_Social.Login();
    }

    public void LogOut()
    {
        // With no backend yet, a Facebook backend is created just to log out. It is not subscribed
        // and not initialized here.
        if (m_Social == null)
            m_Social = new FacebookSocial();

        m_Social.LogOut();
    }

    public void GetInfo()
    {        
        m_Social.GetInfo();
    }

    public bool IsInit()
    {
        if (m_Social == null)
            return false;

        return m_Social.IsInit();
    }

    public bool IsLogined()
    {
        if (m_Social == null)
            return false;

        return m_Social.IsLogined();
    }

    /// <summary>
    /// The three callbacks below relay backend results unchanged, and each is skipped when no
    /// listener is set.
    /// </summary>
    private void InitCallback(bool result)
    {
        if (OnInitResult != null)
            OnInitResult(result);
    }

    private void LoginCallback(LoginDataResult result)
    {
        if (OnLoginResult != null)
            OnLoginResult(result);
    }

    private void GetInfoCallback(InfoDataResult result)
    {        
        if (OnGetInfoResult != null)
            OnGetInfoResult(result);
    }
}
