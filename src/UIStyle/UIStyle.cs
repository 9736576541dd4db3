/*
 * Interchangeable show/hide behaviours for a UIBase panel. Each style is built around its owner
 * and changes the owner's GameObject active state, and sometimes its state field, itself.
 * BaseStyleUI.Hide raises the owner's OnHide, so styles that call it last signal the hide only
 * after their fade or slide completes. The fade styles animate a CanvasGroup's alpha and the
 * movement style animates a RectTransform, all with DOTween on unscaled time.
 */
using UnityEngine;
using DG.Tweening;
using Mogo.Util;

namespace UIStyle
{
    public abstract class BaseStyleUI
    {
        protected UIBase m_Owner;

        public BaseStyleUI(UIBase uibase)
        {
            m_Owner = uibase;
        }

        public virtual void Show()
        {
        }

        /// <summary>
        /// Derived styles call this at the moment their hide is finished, which is what makes
        /// OnHide a completion signal.
        /// </summary>
        public virtual void Hide()
        {
            if (m_Owner.OnHide != null)
            {
                m_Owner.OnHide();
            }
        }
    }

    public class DefaultStyleUI : BaseStyleUI
    {
        public DefaultStyleUI(UIBase owner)
            : base(owner)
        {

        }

        /// <summary>
        /// Shows instantly, with no animation.
        /// </summary>
        public override void Show()
        {
            m_Owner.gameObject.SetActive(true);
            m_Owner.state = UIBase.State.Show;
        }

        /// <summary>
        /// OnHide is raised before the GameObject is deactivated.
        /// </summary>
        public override void Hide()
        {
            base.Hide();
            m_Owner.gameObject.SetActive(false);
            m_Owner.state = UIBase.State.Hide;
        }
    }

    /// <summary>
    /// Fades in, then hides itself automatically after m_TimeToShow seconds. With the defaults, the
    /// fade-in takes 0.1 s, the auto-hide starts at 0.2 s and the fade-out ends about 0.4 s after
    /// Show.
    /// </summary>
    public class FadeAlphaImageStyleUI : BaseStyleUI
    {
        protected float m_DurationShow;
        protected float m_TimeToShow;
        protected float m_DurationHide;
        protected CanvasGroup m_Canvas;
        protected uint m_TimerID;

        public FadeAlphaImageStyleUI(UIBase owner, float durationShow = 0.1f, float timeToShow = 0.2f, float durationHide = 0.2f)
            : base(owner)
        {
            m_DurationShow = durationShow;
            m_DurationHide = durationHide;
            m_TimeToShow = timeToShow;
            // The owner needs a CanvasGroup; the fades operate on its alpha.
            m_Canvas = m_Owner.GetComponent<CanvasGroup>();
            // A timer ID of 0 means no auto-hide timer is pending.
            m_TimerID = 0;
        }

        public override void Show()
        {
            m_Owner.gameObject.SetActive(true);
            base.Show();
            // A fade-out still running from Hide is dropped, so its completion cannot hide this
            // showing. SetUpdate(true) runs the fade on unscaled time, so it still plays while
            // Time.timeScale is 0.
            m_Canvas.DOKill();
            m_Canvas.DOFade(1.0f, m_DurationShow).SetUpdate(true);
            if (m_TimerID > 0)
            {
                TimerHeap.DelTimer(m_TimerID);
            }
            if (m_TimeToShow > 0)
            {
                // TimerHeap takes milliseconds: a timeToShow of 0.2 becomes 200. A timeToShow of 0
                // or less disables the auto-hide.
                m_TimerID = TimerHeap.AddTimer((uint)(m_TimeToShow * 1000), 0, () =>
                    {
                        Hide();
                    });
            }
        }

        public override void Hide()
        {
            // A hide called before the auto-hide timer drops it, so OnHide is raised once.
            if (m_TimerID > 0)
            {
                TimerHeap.DelTimer(m_TimerID);
            }
            // OnHide and deactivation wait for the fade-out to complete.
            m_Canvas.DOFade(0.0f, m_DurationHide).SetUpdate(true).OnComplete(() =>
                {
                    base.Hide();
                    m_Owner.gameObject.SetActive(false);
                });
        }
    }

    /// <summary>
    /// Same fades as FadeAlphaImageStyleUI, without the timer, so it stays visible until Hide is
    /// called.
    /// </summary>
    public class FadeAlphaNoAutoHideUI : BaseStyleUI
    {
        protected float m_DurationShow;
        protected float m_DurationHide;
        protected CanvasGroup m_Canvas;
        protected uint m_TimerID;

        public FadeAlphaNoAutoHideUI(UIBase owner, float durationShow = 0.1f, float durationHide = 0.2f)
            : base(owner)
        {
            m_DurationShow = durationShow;
            m_DurationHide = durationHide;
            m_Canvas = m_Owner.GetComponent<CanvasGroup>();
            m_TimerID = 0;
        }
        public override void Show()
        {
            m_Owner.gameObject.SetActive(true);
            base.Show();
            m_Canvas.DOKill();
            m_Canvas.DOFade(1.0f, m_DurationShow).SetUpdate(true);
            if (m_TimerID > 0)
            {
                TimerHeap.DelTimer(m_TimerID);
            }
        }

        public override void Hide()
        {
            m_Canvas.DOFade(0.0f, m_DurationHide).SetUpdate(true).OnComplete(() =>
            {
                base.Hide();
                m_Owner.gameObject.SetActive(false);
            });
        }
    }

    /// <summary>
    /// Slides m_ObjMove between positions; the whole slide takes 0.5 s in each direction.
    /// </summary>
    public class MovementObjectStyleUI : BaseStyleUI
    {
        protected Vector3 m_BeginPos;
        protected Vector3 m_ShowPos;
        protected Vector3 m_HidePos;
        protected RectTransform m_ObjMove;

        public MovementObjectStyleUI(UIBase owner, RectTransform objMove, Vector3 beginPos, Vector3 showPos, Vector3 hidePos)
            : base(owner)
        {
            m_BeginPos = beginPos;
            m_ShowPos = showPos;
            m_HidePos = hidePos;
            m_ObjMove = objMove;
            // The moved object is placed at beginPos when the style is built, before any Show.
            m_ObjMove.localPosition = m_BeginPos;
        }

        public override void Show()
        {
            m_Owner.gameObject.SetActive(true);
            m_Owner.state = UIBase.State.Show;
            // DOKill(false) stops a running slide where it is, so reversing mid-slide starts from
            // the current position.
            m_ObjMove.DOKill(false);
            m_ObjMove.DOAnchorPos(m_ShowPos, 0.5f).SetUpdate(true).SetEase(Ease.OutExpo);
        }

        public override void Hide()
        {
            m_ObjMove.DOKill(false);
            // The owner's state becomes Hide only after the slide ends, while Show sets it
            // immediately.
            m_ObjMove.DOAnchorPos(m_HidePos, 0.5f).SetUpdate(true).SetEase(Ease.InOutCubic).OnComplete(() =>
                {
                    m_Owner.gameObject.SetActive(false);
                    m_Owner.state = UIBase.State.Hide;
                    base.Hide();
                });
        }

    }
}
