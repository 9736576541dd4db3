/*
 * Horizontally paged UI panel. The children of this RectTransform are laid out side by side, one
 * reference width apart, and the root is shifted left by the page index times that width. Mouse
 * down records the start point, mouse move drags the root while the edges allow it, and mouse up
 * picks a page from the drag and lets Update ease the root toward it, blocking drags until it
 * arrives. Input is ignored while the object is inactive or while certain UI windows are open.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SlidingPanelManager : MonoBehaviour
{
    /// <summary>
    /// Raised with the new page index and the page count when a swipe changes the page; FocusPage
    /// does not raise it.
    /// </summary>
    public System.Action<int, int> OnChangedPage;

    /// <summary>
    /// CanvasScale. When you want get the offsetPostion of anchor, you need use this.
    /// </summary>
    public CanvasScaler canvasScaler;
    public PageDotController pageDotController;

    private RectTransform[] m_Panels;
    private Vector2 m_PanelSize;
    private RectTransform m_Root; //画板
    /// <summary>
    /// Converts screen pixels to reference units. Example: a reference width of 720 on a 1440 pixel
    /// screen gives 0.5.
    /// </summary>
    private float m_ScreenRatio;
    private float m_MouseDownX;
    /// <summary>
    /// The root x offset the panel moves to; page n sits at -n times the panel width.
    /// </summary>
    private float m_TargetX;
    private float m_LastX;
    private bool m_LerpPos;
    private int m_PageIndex;
    /// <summary>
    /// Set on mouse up and cleared when the easing ends, so drags are ignored while the panel
    /// settles.
    /// </summary>
    private bool m_Locked;
    
    private PointerEventData m_PointerEventData;
    private Transform m_Transform;

    public bool sound;

    /// <summary>
    /// Static, so every instance shares it. It is set true by a drag and reset to false when the
    /// easing finishes.
    /// </summary>
    public static bool IsSliding = false;

    public bool isFLoor = false;

    private float m_timer;
    /// <summary>
    /// Lets mouse up act only after a mouse down that passed CheckCanControl.
    /// </summary>
    private bool m_hasMouseDown;

    private void Awake()
    {
        AddListeners();

        m_Root = GetComponent<RectTransform>();
        InitPanels();

        if (canvasScaler == null)
        {
            canvasScaler = transform.root.GetComponent<CanvasScaler>();
        }
        // The reference resolution serves as the page size, so a CanvasScaler is required; when
        // none is assigned, the one on the root is used.
        m_PanelSize = canvasScaler.referenceResolution;
        m_ScreenRatio = m_PanelSize.x / Screen.width;
        m_PageIndex = 0;
        RefreshPanelListPosition();

        if (pageDotController != null)
        {
            pageDotController.SetPageNum(m_Panels.Length);
            pageDotController.SetPageIndex(0);
        }
        m_Transform = transform;
    }

    void OnDestroy()
    {
        RemoveListeners();
    }

    void Update()
    {
        UpdatePos();
    }

    void AddListeners()
    {
        InputManager.OnMouseDown += OnMouseDown;
        InputManager.OnMouseMove += OnMouseMove;
        InputManager.OnMouseUp += OnMouseUp;
    }

    void RemoveListeners()
    {
        InputManager.OnMouseDown -= OnMouseDown;
        InputManager.OnMouseMove -= OnMouseMove;
        InputManager.OnMouseUp -= OnMouseUp;
    }

    public void FocusPage(int pageIndex)
    {
        m_PageIndex = pageIndex;
        // The page's own offset, whatever page is shown: page 2 with width 720 gives -1440.
        m_TargetX = -m_PageIndex * m_PanelSize.x;
        // The offset is set directly, with no easing, no OnChangedPage call and no update to the
        // page dots.
        m_Root.offsetMin = new Vector2(m_TargetX, 0);
        m_Root.offsetMax = new Vector2(m_TargetX, 0);
    }

    private bool CheckCanControl()
    {
        if (gameObject.activeInHierarchy == false) { return false; }

        // For the floor variant, an open setting or information window also blocks input.
        if (isFLoor)
        {
            if (GameManager.Instance.uiManager.container.fullSettingUI != null && GameManager.Instance.uiManager.container.fullSettingUI.gameObject.activeInHierarchy == true)
                return false;

            if (GameManager.Instance.uiManager.container.informationUI != null && GameManager.Instance.uiManager.container.informationUI.gameObject.activeInHierarchy == true)
                return false;
        }
        return true;
    }

    private void OnMouseDown(Vector2 pos)
    {
        if (CheckCanControl() == false) { return; }

        m_MouseDownX = m_LastX = pos.x * m_ScreenRatio;

        m_timer = Time.time;
        m_hasMouseDown = true;
    }

    private void OnMouseMove(Vector2 pos)
    {
        if (CheckCanControl() == false) { return; }

        if (IsLockSlide(pos)) { return; }

        if (m_Locked) { return; }

        pos *= m_ScreenRatio;
        // Delta is measured from the last move event, so the root follows the pointer step by
        // step.
        float delta = pos.x - m_LastX ;

        if (IsValidPan(delta) == false) { return; }

        m_TargetX = m_Root.offsetMin.x + delta;
        m_LastX = pos.x;
        m_Root.offsetMin = new Vector2(m_TargetX, 0);
        m_Root.offsetMax = new Vector2(m_TargetX, 0);

        IsSliding = true;
    }

    private void OnMouseUp(Vector2 pos)
    {
        if (!m_hasMouseDown)
            return;

        m_hasMouseDown = false;

        if (CheckCanControl() == false) { return; }

        if (IsLockSlide(pos))  { return; }

        m_LerpPos = true;
        pos *= m_ScreenRatio;
        // Here delta is measured from mouse down, covering the whole swipe.
        float delta = pos.x - m_MouseDownX ;

        if (IsValidPan(delta))
        {
            CheckPage(delta);
        }

        // The snap target is the slot of the current page, whether or not the page changed.
        m_TargetX = -m_PageIndex * m_PanelSize.x;

        m_Locked = true;
    }

    void InitPanels()
    {
        m_Panels = new RectTransform[m_Root.childCount];
        for (int i = 0; i < m_Root.childCount; i++)
        {
            m_Panels[i] = m_Root.GetChild(i).GetComponent<RectTransform>();
        }
    }

    /// <summary>
    /// 换页
    /// </summary>
    /// <param name="delta"></param>
    void CheckPage(float delta)
    {
        float sign = Mathf.Sign(delta);

        // A page turns on a drag of a quarter width, or on a flick shorter than 0.3 s and longer
        // than 20 units. Example: with width 720, a drag of 180 units or a quick 25-unit flick
        // turns the page.
        if (Mathf.Abs(delta) >= m_PanelSize.x / 4 || (Time.time - m_timer < 0.3f && Mathf.Abs(delta) > 20))
        {
            // A negative (leftward) drag goes to the next page and a rightward one to the
            // previous; the index is clamped to the page range.
            if (sign < 0)
            {
                m_PageIndex = Mathf.Min(m_PageIndex + 1, m_Panels.Length - 1);
            }
            else
            {
                m_PageIndex = Mathf.Max(m_PageIndex - 1, 0);
            }

            if (pageDotController != null)
            {
                pageDotController.SetPageIndex(m_PageIndex);
            }

            if (OnChangedPage != null )
            {
                OnChangedPage(m_PageIndex, m_Panels.Length);
            }

            if(sound)
                SoundManager.PlaySound(SoundName.Sound_Slide);
        }
    }

    /// <summary>
    /// 是否为有效滑动
    /// </summary>
    /// <param name="delta"></param>
    /// <returns></returns>
    bool IsValidPan(float delta)
    {
        // Refuses a rightward drag once the root is at or past the first page, and a leftward drag
        // once it is at or past the last. With 3 pages of 720, those edges are 0 and -1440.
        if ((m_Root.offsetMin.x >= 0 && delta > 0) || 
            (m_Root.offsetMin.x <= -(m_Panels.Length - 1) * m_PanelSize.x && delta < 0))
        {
            return false;
        }
        return true;
    }

    void UpdatePos()
    {
        if (m_LerpPos)
        {
            if (Mathf.Abs(m_Root.offsetMin.x - m_TargetX) > 1)
            {
                // Each frame closes part of the gap in proportion to frame time; at 60 fps that is
                // about 12% of it.
                float pos = Mathf.Lerp(m_Root.offsetMin.x, m_TargetX, Time.deltaTime * 7f);
                m_Root.offsetMin = new Vector2(pos, 0);
                m_Root.offsetMax = new Vector2(pos, 0);
            }
            else
            {
                // Within 1 unit the root snaps exactly to the target, and dragging is unlocked.
                m_Root.offsetMin = new Vector2(m_TargetX, 0);
                m_Root.offsetMax = new Vector2(m_TargetX, 0);
                m_LerpPos = false;
                m_Locked = false;
                IsSliding = false;
            }
        }
    }

    /// <summary>
    /// 刷新面板列表的所有位置
    /// </summary>
    private void RefreshPanelListPosition()
    {
        for (int i = 0; i < m_Panels.Length; i++)
        {
            // Page i is placed i widths to the right: 0, 720 and 1440 for a width of 720.
            m_Panels[i].offsetMin = new Vector2(m_PanelSize.x * i, 0);
            m_Panels[i].offsetMax = new Vector2(m_PanelSize.x * i, 0);
        }
    }

   #region LimitControl slide
    private bool IsLockSlide(Vector2 pos)
    {
        var container = GameManager.Instance.uiManager.container;

        // While any of these windows is open, both dragging and the mouse-up snap are blocked.
        if (container.buyKeyUI != null && container.buyKeyUI.gameObject.activeInHierarchy == true ||
           container.errorUI != null && container.errorUI.gameObject.activeInHierarchy == true ||
            container.getKeyUI != null && container.getKeyUI.gameObject.activeInHierarchy ||
            container.getLollipopUI != null && container.getLollipopUI.gameObject.activeInHierarchy ||
            container.heartShopUI != null && container.heartShopUI.gameObject.activeInHierarchy == true ||
            container.lollipopShopUI != null && container.lollipopShopUI.gameObject.activeInHierarchy == true ||
            container.missionInfoUI != null && container.missionInfoUI.gameObject.activeInHierarchy == true ||
            container.viewAdsUI != null && container.viewAdsUI.gameObject.activeInHierarchy == true
         )
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    #endregion
}
