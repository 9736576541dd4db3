// Stand-in for Unity's UI package (UnityEngine.UI), UnityEngine.Events and the EventSystems types
// the scripts name: graphics that keep their sprite, text and colour; buttons whose onClick holds
// the calls a description wires plus the listeners code adds; sliders clamped to their range;
// canvas scalers and layout groups that keep their settings without laying anything out.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        private class PersistentCall
        {
            public Object target;
            public string method;
            public object argument;
        }

        private readonly List<PersistentCall> m_Calls = new List<PersistentCall>();

        internal void AddPersistentCall(Object target, string method, object argument)
        {
            m_Calls.Add(new PersistentCall { target = target, method = method, argument = argument });
        }

        internal void CopyPersistentCalls(UnityEventBase source, Func<object, object> remap)
        {
            foreach (PersistentCall c in source.m_Calls)
                m_Calls.Add(new PersistentCall { target = (Object)remap(c.target), method = c.method, argument = c.argument });
        }

        /// <summary>The inspector-wired calls: a public method with no argument or the one given.</summary>
        protected void InvokePersistent()
        {
            foreach (PersistentCall c in m_Calls.ToArray())
            {
                if (c.target == null)
                    continue;
                foreach (MethodInfo m in c.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (m.Name != c.method || ps.Length != (c.argument == null ? 0 : 1))
                        continue;
                    try
                    {
                        m.Invoke(c.target, ps.Length == 0 ? null : new[] { System.Convert.ChangeType(c.argument, ps[0].ParameterType) });
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException ?? e);
                    }
                    break;
                }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        private UnityAction m_Listeners;

        public void AddListener(UnityAction call) { m_Listeners += call; }

        public void RemoveListener(UnityAction call) { m_Listeners -= call; }

        public void Invoke()
        {
            InvokePersistent();
            if (m_Listeners != null)
                m_Listeners();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private UnityAction<T0> m_Listeners;

        public void AddListener(UnityAction<T0> call) { m_Listeners += call; }

        public void RemoveListener(UnityAction<T0> call) { m_Listeners -= call; }

        public void Invoke(T0 arg)
        {
            InvokePersistent();
            if (m_Listeners != null)
                m_Listeners(arg);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
    }

    public class PointerEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem)
        {
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : Behaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;

        /// <summary>Sizes the rect to the sprite's pixels.</summary>
        public void SetNativeSize()
        {
            if (sprite != null)
                rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class Text : MaskableGraphic
    {
        public string text = string.Empty;
    }

    public class Selectable : Behaviour
    {
        public enum Transition
        {
            None,
            ColorTint,
            SpriteSwap,
            Animation
        }

        public bool interactable = true;
        public Transition transition = Transition.ColorTint;
        public Graphic targetGraphic;

        public Image image
        {
            // Falls back to this object's own Graphic when targetGraphic is unset, whereas Unity's
            // Selectable.image reads targetGraphic only and gives null then.
            get { return (targetGraphic ?? GetComponent<Graphic>()) as Image; }
            set { targetGraphic = value; }
        }

    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        internal override void CopyFrom(Component source, Func<object, object> remap)
        {
            base.CopyFrom(source, remap);
            m_OnClick.CopyPersistentCalls(((Button)source).m_OnClick, remap);
        }
    }

    public class Slider : Selectable
    {
        private float m_Value;

        /// <summary>
        /// Changing minValue or maxValue here leaves the stored value unclamped until value is set
        /// again, whereas Unity's Slider re-clamps when either bound changes.
        /// </summary>
        public float minValue;
        public float maxValue = 1f;

        /// <summary>Clamped to the range.</summary>
        public float value
        {
            get { return m_Value; }
            set
            {
                // Only clamping happens: there is no wholeNumbers rounding and no onValueChanged
                // event, which Unity's Slider applies and raises when the value changes.
                m_Value = Mathf.Clamp(value, minValue, maxValue);
            }
        }

        internal override void CopyFrom(Component source, Func<object, object> remap)
        {
            base.CopyFrom(source, remap);
            m_Value = ((Slider)source).m_Value;
        }
    }

    public class CanvasScaler : Behaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
    }

    public class GridLayoutGroup : Behaviour
    {
    }
}
