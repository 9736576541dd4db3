/*
 * Base class for screens: Start and OnDestroy call the overridable AddListeners and
 * RemoveListeners hooks, and Init prepares a screen before it is shown. Show and Hide pass the
 * work to a style object, which Init sets to the default style and subclasses can replace through
 * SetUIStyle.
 */
using System;
using UnityEngine;

public abstract class UIBase : MonoBehaviour, IEventManager 
{
    #region members
    public enum State
    {
        Hide,
        Show
    }

    public State state { get; set; }

    public Action OnHide;
    [HideInInspector]
    public RectTransform rectTransform;
    protected UIStyle.BaseStyleUI m_UIStyle;

    #endregion
    #region methods

    #region Init & Destroy


    protected virtual void Start()
    {
        AddListeners();
    }

    protected virtual void OnDestroy()
    {
        RemoveListeners();
    }

    public virtual void AddListeners() { }

    public virtual void RemoveListeners() { }

    #endregion

    #region UI Toggle & Style

    protected virtual void SetUIStyle(UIStyle.BaseStyleUI uiStyle)
    {
        m_UIStyle = uiStyle;
    }

    /// <summary>
    /// Must run before Show, Hide or Toggle, because m_UIStyle is null until it is set here; it
    /// also starts the object inactive and in the Hide state.
    /// </summary>
    public virtual void Init()
    {
        rectTransform = gameObject.GetComponent<RectTransform>();
        state = State.Hide;
        gameObject.SetActive(false);
        m_UIStyle = new UIStyle.DefaultStyleUI(this);
    }

    public virtual void Show()
    {
        m_UIStyle.Show();
    }

    public virtual void Hide()
    {
        m_UIStyle.Hide();
    }

    /// <summary>
    /// Toggle reads the state property; Show and Hide here do not change it themselves.
    /// </summary>
    public virtual void Toggle()
    {
        if (state == State.Show)
        {
            Hide();
        }
        else
        {
            Show();
        }
    }

    public virtual bool IsShowing()
    {
        // activeInHierarchy is false when any parent is inactive, so this can disagree with the
        // state property.
        return gameObject != null && gameObject.activeInHierarchy;
    }

    #endregion

    #endregion
}
