/*
 * Cycles an Image through a sprite array at a fixed frame rate, resizing the Image to each sprite,
 * and can stop after one pass.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteAnimation : MonoBehaviour
{
    #region members

    public float fps;
    public bool loop;
    private float m_Timer;
    private float m_delayTime;
    private Image m_Image;
    public Sprite[] sprites;
    private int m_SpriteIndex;
    private bool m_Finished;

    #endregion
    #region methods

    void Start()
    {
        m_Timer = Time.time;
        // Seconds per frame, e.g. fps 10 gives 0.1 s; fps 0 gives infinity, so no frame is ever
        // shown.
        m_delayTime = 1f / fps;
        m_SpriteIndex = 0;
        m_Image = GetComponent<Image>();
        m_Finished = false;
    }

    void Update()
    {
        if (m_Finished == true)
        {
            return;
        }

        // At most one frame advances per Update, so a low game frame rate slows the animation
        // instead of skipping sprites.
        if (Time.time - m_Timer >= m_delayTime)
        {
            m_Timer = Time.time;
            m_Image.sprite = sprites[m_SpriteIndex];
            m_Image.SetNativeSize();
            m_SpriteIndex++;
            if (m_SpriteIndex >= sprites.Length)
            {
                m_SpriteIndex = 0;

                // A non-looping animation stops with the last sprite still shown.
                if (loop == false)
                {
                    m_Finished = true;
                }
            }
        }
    }

    #endregion
}
