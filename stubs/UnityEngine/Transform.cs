// Stand-in for the Unity engine's Transform hierarchy: local and world position, rotation and
// scale following parents, sibling order, SetParent with or without keeping the world position;
// RectTransform (anchoredPosition, sizeDelta, pivot, offsets) and RectTransformUtility for a
// screen-space canvas.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            return position + rotation * Vector3.Scale(lossyScale, p);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        public void Rotate(float x, float y, float z) { m_LocalRotation = m_LocalRotation * Quaternion.Euler(x, y, z); }

        /// <summary>Turns about the up axis to face the target.</summary>
        public void LookAt(Vector3 target)
        {
            Vector3 d = target - position;
            // Only the horizontal direction to the target is used, so a height difference never
            // tilts the transform, whereas Unity's LookAt also pitches forward toward the target.
            rotation = Quaternion.AngleAxis((float)Math.Atan2(d.x, d.z) * Mathf.Rad2Deg, Vector3.up);
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_Parent != null)
                    t = t.m_Parent;
                return t;
            }
        }

        public int childCount { get { return m_Children.Count; } }

        public Transform GetChild(int index) { return m_Children[index]; }

        public void SetParent(Transform p) { SetParent(p, true); }

        /// <summary>Appends as the last child; worldPositionStays keeps the world position, rotation and scale.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this)
                return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool wasActive = m_GameObject.activeInHierarchy;
            Detach();
            m_Parent = p;
            if (p != null)
                p.m_Children.Add(this);
            else if (!m_GameObject.m_IsAsset && !m_GameObject.m_Destroyed)
                Engine.s_Roots.Add(m_GameObject);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
            }
            if (!m_GameObject.m_Destroyed)
                Engine.OnActiveChanged(m_GameObject, wasActive);
        }

        internal void Detach()
        {
            if (m_Parent != null)
                m_Parent.m_Children.Remove(this);
            else
                Engine.s_Roots.Remove(m_GameObject);
            m_Parent = null;
        }

        private List<Transform> Siblings()
        {
            return m_Parent != null ? m_Parent.m_Children : null;
        }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public void SetSiblingIndex(int index)
        {
            List<Transform> s = Siblings();
            // A transform with no parent returns unchanged here, whereas Unity reorders root
            // objects among the scene's roots.
            if (s == null)
                return;
            s.Remove(this);
            s.Insert(Math.Max(0, Math.Min(index, s.Count)), this);
        }

        /// <summary>A direct child by name, or a path of names separated by '/'.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.m_Children)
                {
                    if (c.name == part)
                    {
                        next = c;
                        break;
                    }
                }
                if (next == null)
                    return null;
                t = next;
            }
            return t;
        }

        public Transform FindChild(string name) { return Find(name); }

        internal string Path() { return m_Parent == null ? name : m_Parent.Path() + "/" + name; }

        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

        /// <summary>Takes this transform's place, as Unity does when a UI component needs a RectTransform.</summary>
        internal void ReplaceWith(Transform t)
        {
            GameObject go = m_GameObject;
            t.m_GameObject = go;
            t.m_LocalPosition = m_LocalPosition;
            t.m_LocalRotation = m_LocalRotation;
            t.m_LocalScale = m_LocalScale;
            t.m_Parent = m_Parent;
            if (m_Parent != null)
                m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = t;
            foreach (Transform c in m_Children)
            {
                c.m_Parent = t;
                t.m_Children.Add(c);
            }
            go.m_Components[go.m_Components.IndexOf(this)] = t;
            go.m_Transform = t;
            m_Destroyed = true;
        }

        internal override void CopyFrom(Component source, Func<object, object> remap)
        {
            Transform s = (Transform)source;
            m_LocalPosition = s.m_LocalPosition;
            m_LocalRotation = s.m_LocalRotation;
            m_LocalScale = s.m_LocalScale;
        }
    }

    public class RectTransform : Transform
    {
        private Vector2 m_SizeDelta = new Vector2(100, 100);
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);

        /// <summary>The local position in the plane; anchors are taken to sit at the parent's pivot.</summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
            set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { m_Pivot = value; }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - new Vector2(m_SizeDelta.x * m_Pivot.x, m_SizeDelta.y * m_Pivot.y); }
            set
            {
                Vector2 max = offsetMax;
                m_SizeDelta = max - value;
                anchoredPosition = value + new Vector2(m_SizeDelta.x * m_Pivot.x, m_SizeDelta.y * m_Pivot.y);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + new Vector2(m_SizeDelta.x * (1 - m_Pivot.x), m_SizeDelta.y * (1 - m_Pivot.y)); }
            set
            {
                Vector2 min = offsetMin;
                m_SizeDelta = value - min;
                anchoredPosition = min + new Vector2(m_SizeDelta.x * m_Pivot.x, m_SizeDelta.y * m_Pivot.y);
            }
        }

        public Rect rect
        {
            // The rect is built from sizeDelta and pivot alone, so stretched anchors (anchorMin
            // differing from anchorMax) never add the parent's size, as they do in Unity.
            get { return new Rect(-m_SizeDelta.x * m_Pivot.x, -m_SizeDelta.y * m_Pivot.y, m_SizeDelta.x, m_SizeDelta.y); }
        }

        internal override void CopyFrom(Component source, Func<object, object> remap)
        {
            base.CopyFrom(source, remap);
            RectTransform s = source as RectTransform;
            if (s == null)
                return;
            m_SizeDelta = s.m_SizeDelta;
            m_Pivot = s.m_Pivot;
            anchorMin = s.anchorMin;
            anchorMax = s.anchorMax;
        }

        /// <summary>
        /// Screen pixel position of a point in this rect's space: UI canvases cover the screen, the
        /// outermost canvas centred on it.
        /// </summary>
        internal Vector2 ToScreen(Vector3 local)
        {
            Transform canvas = CanvasRoot();
            Vector3 world = TransformPoint(local);
            Vector3 origin = canvas == null ? Vector3.zero : canvas.position;
            return new Vector2(world.x - origin.x + Screen.width / 2f, world.y - origin.y + Screen.height / 2f);
        }

        internal Vector3 FromScreen(Vector2 screen)
        {
            Transform canvas = CanvasRoot();
            Vector3 origin = canvas == null ? Vector3.zero : canvas.position;
            return InverseTransformPoint(new Vector3(screen.x - Screen.width / 2f + origin.x, screen.y - Screen.height / 2f + origin.y, position.z));
        }

        internal Transform CanvasRoot()
        {
            Transform found = null;
            for (Transform t = this; t != null; t = t.m_Parent)
            {
                if (t.GetComponent<Canvas>() != null)
                    found = t;
            }
            return found;
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }

        /// <summary>The canvases are screen space, so the camera is not needed.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.FromScreen(screenPoint);
            return true;
        }
    }
}
