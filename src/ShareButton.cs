using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using DalbeNia;
using UnityEngine.UI;

public class ShareButton : MonoBehaviour {

    private float timer;
    private System.IntPtr m_IntPtr;
    private Button m_Button;

    private bool sharing;
    private bool m_IsOpenSettingUI;
    private bool m_IsOpenGameClearUI;

    private string m_ImagePath;

    [DllImport("__Internal")]
    private static extern System.IntPtr _NativeShareActivityPlugin_Init(string gameObjectName);

    [DllImport("__Internal")]
    private static extern void _NativeShareActivityPlugin_Show(System.IntPtr instance, string shareLink, string imgBase64);

    public bool sharePic = true;

    private string appStore;
    private string googlePlay;

    void Start()
    {
        m_Button = GetComponent<Button>();
        m_Button.onClick.AddListener(OnButton_Click);
        sharing = false;
    }

    void OnDestroy()
    {
        if (m_Button != null)
        {
            m_Button.onClick.RemoveListener(OnButton_Click);
        }
    }

	void OnButton_Click () {
        SoundManager.PlaySound(SoundName.Sound_CommonButton);
        GAManager.Instance.LogScreen(SceneNameLog.Share);
        
        if (sharing) return;
        sharing = true;
        timer = Time.time;

        if (sharePic)
        {
            Debug.Log("Share pic");
            GameManager.Instance.StartCoroutine(SharePicture());
        }
        else
        {
            appStore = GameManager.Instance.dataInfoManager.gameConfigData.AppStoreUrl;
            googlePlay = GameManager.Instance.dataInfoManager.gameConfigData.GooglePlayUrl;

            Debug.Log("Share link \n " + appStore + "\n" + googlePlay);
            if (string.IsNullOrEmpty(appStore) || string.IsNullOrEmpty(googlePlay))
            {
                sharing = false;
                return;
            }
            GameManager.Instance.uiManager.ShowLoadingUI(transform.root, null);
            GameManager.Instance.StartCoroutine(CallNativeShare());
        }
    }

    IEnumerator SharePicture()
    {
        if (GameManager.Instance.uiManager.container.battleSettingUI != null 
            && GameManager.Instance.uiManager.container.battleSettingUI.IsShowing())
        {
            m_IsOpenSettingUI = true;
            GameManager.Instance.uiManager.container.battleSettingUI.gameObject.SetActive(false);
        }

        if (GameManager.Instance.uiManager.container.stageClearUI != null 
            && GameManager.Instance.uiManager.container.stageClearUI.IsShowing())
        {
            m_IsOpenGameClearUI = true;
            GameManager.Instance.uiManager.container.stageClearUI.gameObject.SetActive(false);
        }

        string imageName = "Pacman.png";
        m_ImagePath = Application.persistentDataPath + "/" + imageName;
        Debug.Log(m_ImagePath);
        Application.CaptureScreenshot(imageName);
       
        yield return new WaitForSeconds(0.3f);
        GameManager.Instance.uiManager.ShowLoadingUI(transform.root, null);
        
        float timeStart = Time.time;
        FileInfo fileInfo = new FileInfo(m_ImagePath);
        while (!File.Exists(m_ImagePath) || fileInfo == null)
        {
            yield return new WaitForSeconds(1f);
            fileInfo = new FileInfo(m_ImagePath);

            if (Time.time - timeStart > 15)
            {
                EndShare();
                yield break;
            }
        }
        
        yield return new WaitForSeconds(3f);
        GameManager.Instance.StartCoroutine(CallNativeShare());

    }

    IEnumerator CallNativeShare()
    {
        yield return new WaitForSeconds(0.3f);

        Debug.Log(appStore);
        Debug.Log(googlePlay);

        if (sharePic)
        {
            shareImageUri(m_ImagePath, string.Empty, string.Empty, string.Empty);
            
        }
        else
        {
            shareText(appStore, string.Empty, string.Empty);
        }
        GameManager.Instance.StartCoroutine(CheckHideLoading());        
    }

    IEnumerator CheckHideLoading()
    {
        if (sharing)
        {
            int waitTime = 15;
#if UNITY_ANDROID
            waitTime = 5;
#endif
            // Counted from the opening of the share sheet, not from the click.
            timer = Time.time;
            while (true)
            {
                if (Time.time - timer > waitTime)
                {
                    EndShare();
                    yield break;
                }
                yield return null; 
            }  
        }
    }

    public void ShareComplete(string s)
    {
        EndShare();
        Debug.Log("ShareComplete");
    }

    public void ShareFail(string s)
    {
        EndShare();
        Debug.Log("ShareFail");
    }

    public void EndShare()
    {
        GameManager.Instance.uiManager.HideLoading();
        sharing = false;

        if (m_IsOpenGameClearUI)
        {
            GameManager.Instance.uiManager.container.stageClearUI.gameObject.SetActive(true);
            m_IsOpenGameClearUI = false;
        }

        if (m_IsOpenSettingUI)
        {
            GameManager.Instance.uiManager.container.battleSettingUI.gameObject.SetActive(true);
            m_IsOpenSettingUI = false;
        }

        if (!string.IsNullOrEmpty(m_ImagePath))
        {
            File.Delete(m_ImagePath);
            m_ImagePath = string.Empty;
        }
    }

    public void shareText(string textOrUrl, string subject, string title)
    {
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        if (subject != null)
        {
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
        }
        if (textOrUrl != null)
        {
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), textOrUrl);
        }
        if (title != null)
        {
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), title);
        }

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);
    }

    public void shareImageUri(string uriImage, string subject, string title, string text)
    {
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");

        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "image/*");
        if (subject != null)
        {
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
        }
        if (text != null)
        {
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);
        }
        if (title != null)
        {
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), title);
        }
        if (uriImage != null)
        {
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject imgFile = new AndroidJavaObject("java.io.File", uriImage);
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromFile", imgFile);
            bool fileExist = imgFile.Call<bool>("exists");
            Debug.Log("File exist : " + fileExist);
            if (fileExist)
            {
                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
            }
        }

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);
    }
}
