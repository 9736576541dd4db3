/*
 * Popup that shows a step-bonus sprite and animates it. SetValue picks the sprite, Reset restarts
 * the rise-and-fade, and the popup hides itself when the rise ends.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HUDPacmanEatCookieUI : HUDFollowUI
{
    public Sprite[] stepText;
    private Image m_sprite;

    public override void Init()
    {
        base.Init();
        m_sprite = GetComponent<Image>();
    }

    public void SetValue(int value)
    {
        // value 1 selects stepText[0]; values outside 1..stepText.Length throw.
        m_sprite.sprite = stepText[value -1];
    }

    public void Reset()
    {
        transform.localPosition = new Vector3(0f, 20, 0);
        Show();
        // Killing running tweens first lets a repeated call restart cleanly. After 0.3 s the popup
        // rises to (0,70) over 0.5 s; after 0.5 s it fades over 0.25 s. Both tweens ignore time
        // scale.
        rectTransform.DOKill(false);
        m_sprite.DOKill(false);
        m_sprite.color = new Color(1, 1, 1, 1);
        rectTransform.DOAnchorPos(new Vector2(0,70),0.5f,false).SetDelay(0.3f).SetUpdate(true).SetEase(Ease.Linear).OnComplete(ShowComplete);
        m_sprite.DOColor(new Color(1, 1, 1, 0),0.25f).SetDelay(0.5f).SetUpdate(true).SetEase(Ease.Linear);
    }

    void ShowComplete()
    {
        rectTransform.DOKill(false);
        Hide();
    }

}
