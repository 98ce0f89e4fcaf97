// Stand-in for Unity's UI ScrollRect, written from its callers in src/.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>A drag moves the content with the pointer; then LateUpdate glides on, decelerating, and stops at the edges.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private float m_DecelerationRate = 0.135f;
        private Vector2 m_Velocity;
        private bool m_Dragging;
        private Vector2 m_PointerStart;
        private Vector2 m_ContentStart;
        private Vector2 m_PrevPosition;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        /// <summary>
        /// There is no setter here, unlike Unity's, where decelerationRate can also be set.
        /// </summary>
        public float decelerationRate
        {
            get { return m_DecelerationRate; }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            m_Velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (IsActive())
            {
                m_PointerStart = eventData.position;
                m_ContentStart = m_Content.anchoredPosition;
                m_Dragging = true;
            }
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (m_Dragging && IsActive())
            {
                // Adds the pointer's screen-space movement straight to the content, unlike Unity,
                // which first converts the pointer into the view's local space and, with its
                // default elastic movement, resists dragging past the edges.
                m_Content.anchoredPosition = m_ContentStart + (eventData.position - m_PointerStart);
            }
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            m_Dragging = false;
        }

        protected virtual void LateUpdate()
        {
            float deltaTime = Time.unscaledDeltaTime;
            if (m_Content == null || deltaTime <= 0)
            {
                return;
            }
            Vector2 position = m_Content.anchoredPosition;
            if (m_Dragging)
            {
                m_Velocity = Vector2.Lerp(m_Velocity, (position - m_PrevPosition) / deltaTime, deltaTime * 10);
            }
            else if (m_Velocity != Vector2.zero)
            {
                m_Velocity *= Mathf.Pow(m_DecelerationRate, deltaTime);
                m_Content.anchoredPosition = position + m_Velocity * deltaTime;
                for (int axis = 0; axis < 2; axis++)
                {
                    float normalized = GetNormalizedPosition(axis);
                    if (normalized < 0 || normalized > 1)
                    {
                        // Snaps back at once, as Unity's clamped movement does; its default
                        // elastic movement lets the content overshoot and spring back.
                        SetNormalizedPosition(Mathf.Clamp01(normalized), axis);
                        m_Velocity = axis == 0 ? new Vector2(0, m_Velocity.y) : new Vector2(m_Velocity.x, 0);
                    }
                }
                // Unity zeroes each axis on its own once that axis is below 1; here both wait for
                // the whole velocity to drop below 1.
                if (m_Velocity.magnitude < 1)
                {
                    m_Velocity = Vector2.zero;
                }
                position = m_Content.anchoredPosition;
            }
            m_PrevPosition = position;
        }

        /// <summary>Content and view edges along the axis, in the view's space; 0 when the content's low edge meets the view's.</summary>
        private float GetNormalizedPosition(int axis)
        {
            float viewMin, viewSize, contentMin, contentSize;
            Measure(axis, out viewMin, out viewSize, out contentMin, out contentSize);
            if (contentSize <= viewSize)
            {
                return viewMin > contentMin ? 1 : 0;
            }
            return (viewMin - contentMin) / (contentSize - viewSize);
        }

        private void SetNormalizedPosition(float value, int axis)
        {
            float viewMin, viewSize, contentMin, contentSize;
            Measure(axis, out viewMin, out viewSize, out contentMin, out contentSize);
            float delta = viewMin - value * (contentSize - viewSize) - contentMin;
            Vector2 anchored = m_Content.anchoredPosition;
            m_Content.anchoredPosition = axis == 0 ? new Vector2(anchored.x + delta, anchored.y) : new Vector2(anchored.x, anchored.y + delta);
        }

        private void Measure(int axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize)
        {
            RectTransform view = (RectTransform)transform;
            Rect viewRect = view.rect, contentRect = m_Content.rect;
            Vector3 offset = Vector3.Unscale(m_Content.position - view.position, view.lossyScale);
            viewMin = axis == 0 ? viewRect.xMin : viewRect.yMin;
            viewSize = axis == 0 ? viewRect.width : viewRect.height;
            contentMin = axis == 0 ? offset.x + contentRect.xMin : offset.y + contentRect.yMin;
            contentSize = axis == 0 ? contentRect.width : contentRect.height;
        }
    }
}
