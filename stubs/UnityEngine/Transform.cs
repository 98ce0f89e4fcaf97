// Stand-in for Unity's UnityEngine.Transform and RectTransform (engine core), written from their callers in src/.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();
        [SerializeField]
        private Vector3 m_LocalPosition;
        [SerializeField]
        private Vector3 m_LocalScale = Vector3.one;

        public Transform parent => m_Parent;

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Vector3 localScale
        {
            // Only a setter here; Unity's localScale can also be read.
            set { m_LocalScale = value; }
        }

        public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

        /// <summary>World position: parent position + parent scale × local position (no rotation).</summary>
        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.position + Vector3.Scale(m_Parent.lossyScale, m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : Vector3.Unscale(value - m_Parent.position, m_Parent.lossyScale); }
        }

        public int childCount => m_Children.Count;

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return m_Children.ToArray().GetEnumerator();
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 world = position;
            Vector3 scale = lossyScale;
            m_Parent?.m_Children.Remove(this);
            m_Parent = parent;
            parent?.m_Children.Add(this);
            if (worldPositionStays)
            {
                m_LocalScale = parent == null ? scale : Vector3.Unscale(scale, parent.lossyScale);
                position = world;
            }
            StandIn.Engine.RefreshHierarchy(m_GameObject);
        }

        public void SetSiblingIndex(int index)
        {
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
                m_Parent.m_Children.Insert(Mathf.Clamp(index, 0, m_Parent.m_Children.Count), this);
            }
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        /// <summary>Finds a descendant by a path of names ("a/b").</summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.m_Children.Find(c => c.name == part);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        internal Transform ReplaceWith(Transform other)
        {
            other.m_LocalPosition = m_LocalPosition;
            other.m_LocalScale = m_LocalScale;
            other.m_Parent = m_Parent;
            other.m_Children = m_Children;
            m_Children.ForEach(c => c.m_Parent = other);
            if (m_Parent != null)
            {
                m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = other;
            }
            other.m_GameObject = m_GameObject;
            m_GameObject.m_Components[m_GameObject.m_Components.IndexOf(this)] = other;
            m_GameObject.m_Transform = other;
            m_Destroyed = true;
            return other;
        }
    }

    public sealed class RectTransform : Transform
    {
        [SerializeField]
        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField]
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField]
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        [SerializeField]
        private Vector2 m_SizeDelta = new Vector2(100, 100);

        public Vector2 anchorMin { get => m_AnchorMin; set => KeepAnchoredPositions(() => m_AnchorMin = value); }
        public Vector2 anchorMax { get => m_AnchorMax; set => KeepAnchoredPositions(() => m_AnchorMax = value); }
        public Vector2 pivot { get => m_Pivot; set => KeepAnchoredPositions(() => m_Pivot = value); }
        public Vector2 sizeDelta { get => m_SizeDelta; set => KeepAnchoredPositions(() => m_SizeDelta = value); }

        /// <summary>As in Unity, a rect change keeps the anchoredPosition of this rect and of those below it.</summary>
        private void KeepAnchoredPositions(System.Action change)
        {
            List<RectTransform> rects = new List<RectTransform>();
            CollectRects(this, rects);
            Vector2[] kept = new Vector2[rects.Count];
            for (int i = 0; i < rects.Count; i++)
            {
                kept[i] = rects[i].anchoredPosition;
            }
            change();
            for (int i = 0; i < rects.Count; i++)
            {
                rects[i].anchoredPosition = kept[i];
            }
        }

        private static void CollectRects(Transform t, List<RectTransform> rects)
        {
            if (t is RectTransform rect)
            {
                rects.Add(rect);
            }
            foreach (Transform child in t.m_Children)
            {
                CollectRects(child, rects);
            }
        }

        /// <summary>Size from sizeDelta, plus the parent's size between stretched anchors; position = -pivot × size.</summary>
        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta;
                RectTransform parentRect = m_Parent as RectTransform;
                if (parentRect != null)
                {
                    size += Vector2.Scale(parentRect.rect.size, anchorMax - anchorMin);
                }
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        /// <summary>Local position relative to the anchor reference point in the parent's rect.</summary>
        public Vector2 anchoredPosition
        {
            get { return (Vector2)localPosition - AnchorReference(); }
            set
            {
                Vector2 local = value + AnchorReference();
                localPosition = new Vector3(local.x, local.y, localPosition.z);
            }
        }

        private Vector2 AnchorReference()
        {
            RectTransform parentRect = m_Parent as RectTransform;
            if (parentRect == null)
            {
                return Vector2.zero;
            }
            Rect r = parentRect.rect;
            Vector2 anchor = anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot);
            return r.position + Vector2.Scale(r.size, anchor);
        }
    }
}
