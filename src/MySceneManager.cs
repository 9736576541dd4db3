using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Loads scenes behind a black overlay, which the new scene fades out with FadeIn once it is ready.
/// </summary>
public class MySceneManager
{
    private const float FadeTime = 0.3f;

    private Image m_Fade;

    public void LoadScene(string name)
    {
        ShowFade();
        SceneManager.LoadScene(name);
    }

    public void ReloadCurScene()
    {
        LoadScene(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Fades the overlay out, then hides it. Does nothing when no overlay is shown.
    /// </summary>
    public void FadeIn()
    {
        if (m_Fade == null || !m_Fade.gameObject.activeSelf)
            return;

        m_Fade.DOKill();
        m_Fade.DOFade(0, FadeTime).OnComplete(() =>
        {
            m_Fade.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// The overlay is a full-screen image on a canvas above every other, made once and kept across
    /// scenes.
    /// </summary>
    private void ShowFade()
    {
        if (m_Fade == null)
        {
            GameObject canvas = new GameObject("FadeCanvas");
            Canvas c = canvas.AddComponent<Canvas>();
            c.renderMode = RenderMode.ScreenSpaceOverlay;
            c.sortingOrder = short.MaxValue;
            Object.DontDestroyOnLoad(canvas);

            GameObject fade = new GameObject("Fade");
            fade.transform.SetParent(canvas.transform, false);
            m_Fade = fade.AddComponent<Image>();
            m_Fade.rectTransform.anchorMin = Vector2.zero;
            m_Fade.rectTransform.anchorMax = Vector2.one;
            m_Fade.rectTransform.sizeDelta = Vector2.zero;

            Texture2D blank = new Texture2D(4, 4);
            blank.name = "blank";
            m_Fade.sprite = Sprite.Create(blank, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        }

        m_Fade.DOKill();
        m_Fade.color = Color.black;
        m_Fade.gameObject.SetActive(true);
    }
}
