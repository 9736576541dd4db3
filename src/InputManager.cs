using System;
using UnityEngine;

/// <summary>
/// Reads the pointer each frame and raises the static input events. A release near the press
/// point is a tap (OnTouch with the 2D collider hit under it); holding still about 0.3 s is a
/// press (OnPress). Positions are screen pixels.
/// </summary>
public class InputManager : MonoBehaviour
{
    /// <summary>
    /// How far, in pixels, the pointer may move and still tap or press.
    /// </summary>
    private const float MoveTolerance = 20f;
    private const float PressTime = 0.3f;

    public static event Action<RaycastHit2D> OnTouch;
    public static event Action<Vector2> OnPress;
    public static event Action<Vector2> OnMouseDown;
    public static event Action<Vector2> OnMouseMove;
    public static event Action<Vector2> OnMouseUp;

    private Vector2 m_DownPos;
    private Vector2 m_LastPos;
    private float m_DownTime;
    private bool m_Moved;
    private bool m_Pressed;

    void Update()
    {
        Vector2 pos = Input.mousePosition;
        if (Input.GetMouseButtonDown(0))
        {
            m_DownPos = m_LastPos = pos;
            m_DownTime = Time.unscaledTime;
            m_Moved = false;
            m_Pressed = false;
            if (OnMouseDown != null)
                OnMouseDown(pos);
        }
        else if (Input.GetMouseButton(0))
        {
            if (pos != m_LastPos)
            {
                m_LastPos = pos;
                if (Vector2.Distance(pos, m_DownPos) > MoveTolerance)
                    m_Moved = true;
                if (OnMouseMove != null)
                    OnMouseMove(pos);
            }
            if (!m_Moved && !m_Pressed && Time.unscaledTime - m_DownTime >= PressTime)
            {
                m_Pressed = true;
                if (OnPress != null)
                    OnPress(pos);
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (OnMouseUp != null)
                OnMouseUp(pos);
            if (!m_Moved && OnTouch != null && Camera.main != null)
            {
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                if (hit.collider != null)
                    OnTouch(hit);
            }
        }
    }
}
