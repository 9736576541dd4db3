/*
 * Bridge to a native Twitter login plugin linked into the app. Create makes a host GameObject, and
 * Init registers that object's name with the plugin and stores the handle and owning
 * TwitterSocial. The plugin reports back through the one-string message methods below, which
 * forward login results to the owner.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System;

public class TwitterNative : MonoBehaviour
{
    [DllImport("__Internal", EntryPoint = "NativeTwitterPlugin_Init")]
    private static extern IntPtr NativeTwitterPlugin_Init(string gameObjectName);

    [DllImport("__Internal", EntryPoint = "NativeTwitterPlugin_Login")]
    private static extern void NativeTwitterPlugin_Login(IntPtr instance);

    [DllImport("__Internal", EntryPoint = "NativeTwitterPlugin_Logout")]
    private static extern void NativeTwitterPlugin_Logout(IntPtr instance);

    private IntPtr m_IntPtr;

    private TwitterSocial m_Owner;

    public static TwitterNative Create()
    {
        GameObject obj = new GameObject("TwitterNative");

        return obj.AddComponent<TwitterNative>();
    }

    public void Init(TwitterSocial social)
    {
        // The GameObject name is what the native side receives, so the object must keep the name
        // "TwitterNative" set in Create. Init must run before Login or Logout, which pass this
        // handle.
        m_IntPtr = NativeTwitterPlugin_Init(this.gameObject.name);
        m_Owner = social;
    }

    public void Login()
    {
        Debug.Log("Login ");
        NativeTwitterPlugin_Login(m_IntPtr);
    }

    public void Logout()
    {
        NativeTwitterPlugin_Logout(m_IntPtr);
    }

    #region Message function

    public void TwitterLoginSuccess(string s)
    {
        // Success data arrives Base64-encoded and is decoded to UTF-8 text before it reaches the
        // owner. Text that is not valid Base64 makes Convert throw FormatException.
        byte[] decbuff = Convert.FromBase64String(s);
        s = System.Text.Encoding.UTF8.GetString(decbuff);

        m_Owner.LoginCallback(true, s);
    }

    public void TwitterLoginFail(string s)
    {
        Debug.Log("TwitterLoginFail " + s);
        m_Owner.LoginCallback(false, s);
    }

    /// <summary>
    /// Logout results are only logged, and the owner is not told.
    /// </summary>
    public void TwitterLogoutSuccess(string s)
    {
        Debug.Log("TwitterLogoutSuccess " + s);
    }

    public void TwitterLogoutFail(string s)
    {
        Debug.Log("TwitterLogoutFail " + s);        
    }

    public void TwitterLoginCancel(string s)
    {
        // A cancel is reported to the owner as a failed login with empty data.
        m_Owner.LoginCallback(false, string.Empty);
    }

    #endregion
}
