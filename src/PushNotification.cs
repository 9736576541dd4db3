/*
 * Connects the Unity component to push registration. Register creates an AndroidPushNotification
 * and registers it, and Update forwards every frame to it. UnRegister acts only once a handler
 * exists. The static hasNotification and DeviceToken hold the state that the Android callbacks
 * write.
 */
using UnityEngine;

public class PushNotification : MonoBehaviour {
    private BasePushNotification m_PushNotification = null;
    public static bool hasNotification = false;
    public static string DeviceToken = string.Empty;

    public void Register()
    {
        Debug.Log("Register");

        // Each call creates a new handler, which replaces any earlier one.
        m_PushNotification = new AndroidPushNotification();

        if(m_PushNotification != null)
        {
            m_PushNotification.Register();
        }
    }  

	void Update () {
        if(m_PushNotification != null)
        {
            m_PushNotification.Update();
        }
    }

    public void UnRegister()
    {
        Debug.Log("UnRegister");
        if(m_PushNotification != null)
        {
            m_PushNotification.UnRegister();
        
        }
    }

    public void CheckSetting()
    {
        // Registers only when the player's push setting is on.
        if(GameManager.Instance.dataInfoManager.playerData.GetSettingPush())
        {
            Register();
        }
    }
}
