using UnityEngine;
using SimpleJSON;

public class TwitterSocial : BaseSocial
{
    private const string oauth_consumer_key = "YOUR_TWITTER_CONSUMER_KEY";
    private const string oauth_consumer_secret = "YOUR_TWITTER_CONSUMER_SECRET";
    private TwitterNative m_TwitterNative;
    private string m_Data;
    
    public override void Init()
    {
        base.Init();
        m_TwitterNative = TwitterNative.Create();
        m_TwitterNative.Init(this);
        m_Data = null;

        // Init completes synchronously, so the init result is raised before Init returns.
        if (OnInitResult != null)
            OnInitResult(true);
    }

    public override bool IsInit()
    {
        return (m_TwitterNative != null);
    }

    public override bool IsLogined()
    {
        // Login state comes only from the stored data, not from the success flag.
        return !string.IsNullOrEmpty(m_Data);
    }

    public override void Login()
    {
        base.Login();
        m_TwitterNative.Login();
    }

    public override void GetInfo()
    {
        base.GetInfo();
        GetInfoCallback();
    }

    public void LoginCallback(bool success, string data)
    {
        // Stored only for a successful login; a failure's text is no login data.
        m_Data = success ? data : null;
        
        if (OnLoginResult != null)
        {
            LoginDataResult result = new LoginDataResult();
            result.success = success;
            OnLoginResult(result);
        }
    }

    public void GetInfoCallback()
    {
        InfoDataResult result = new InfoDataResult();

        // The login data is parsed as JSON with "ID" and "Username" keys; success is reported only
        // when there is login data with an ID.
        JSONNode N = JSON.Parse(m_Data ?? "{}");
        result.id = N["ID"].Value;
        result.userName = N["Username"].Value;
        result.success = !string.IsNullOrEmpty(result.id);

        if (OnGetInfoResult != null)
            OnGetInfoResult(result);        
    }    
}
