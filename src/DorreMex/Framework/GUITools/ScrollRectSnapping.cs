/*
 * A horizontal ScrollRect that snaps to one content element at a time. Initialize runs once from
 * Awake: it gathers the ScrollRectSnappingElement components under content, sets them all
 * inactive, and spreads default snap points over 0..1 when none are serialized. GoToPosition marks
 * one element active and sets the target, and LateUpdate eases horizontalNormalizedPosition toward
 * it while snapping is on. A press turns snapping off so the user can drag; OnEndDrag projects the
 * release velocity onto the nearest index and snaps there.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace DorreMex.Framework.GUITools {
    public class ScrollRectSnapping : ScrollRect {

        private bool m_Initialized;

        [SerializeField] private List<float> m_SnappingPositions = new List<float>();
        private int m_ElementCount;
        private ScrollRectSnappingElement[] m_Elements;
        /// <summary>
        /// -1 means no element has been activated yet.
        /// </summary>
        private int m_ActiveElementIndex = -1;
        private float m_TargetNormalizedPosition;
        private bool m_Snap = true;

        public int ActiveElementIndex {
            get { return m_ActiveElementIndex; }
        }

        public ScrollRectSnappingElement GetElement(int index) {
            return m_Elements[index];
        }

        protected override void Awake() {
            Initialize();
        }

        public void Initialize() {
            if (!m_Initialized) {
                m_Initialized = true;
                // Snap positions and m_Elements share one index, which relies on content holding
                // one element per child in the same order.
                m_ElementCount = content.childCount;
                m_Elements = content.GetComponentsInChildren<ScrollRectSnappingElement>();
                foreach (ScrollRectSnappingElement element in m_Elements) {
                    element.OnActiveChange(false);
                }

                if (m_SnappingPositions.Count == 0) {
                    m_SnappingPositions = new List<float>();
                    for (int i = 0; i < m_ElementCount; i++) {
                        // Example: 5 children give snap points 0, 0.25, 0.5, 0.75 and 1.
                        m_SnappingPositions.Add(i / (float)(m_ElementCount - 1));
                    }
                }
            }
        }

        public void GoToPosition(int childIndex, bool instant = false) {
            m_TargetNormalizedPosition = m_SnappingPositions[childIndex];
            if (instant) {
                // Without instant, the position is reached gradually by LateUpdate's lerp.
                horizontalNormalizedPosition = m_TargetNormalizedPosition;
            }

            if (m_ActiveElementIndex > -1)
                m_Elements[m_ActiveElementIndex].OnActiveChange(false);

            m_ActiveElementIndex = childIndex;
            m_Elements[m_ActiveElementIndex].OnActiveChange(true);

            // Clearing velocity stops the ScrollRect's own inertia from pulling against the snap.
            velocity = Vector2.zero;
            m_Snap = true;
        }

        public override void OnInitializePotentialDrag(PointerEventData eventData) {
            base.OnInitializePotentialDrag(eventData);
            // This fires on press, before any drag begins, so the easing stops as soon as the
            // content is touched.
            m_Snap = false;
        }

        public override void OnBeginDrag(PointerEventData eventData) {
            base.OnBeginDrag(eventData);
        }

        public override void OnEndDrag(PointerEventData eventData) {
            base.OnEndDrag(eventData);

            // Example: velocity.x -2000 over a content width of 4000 gives a step of -0.5, so
            // position 0.3 projects to 0.8. With 5 elements that is 3.2, which rounds to index 3.
            float stepSize = velocity.x / content.rect.width;
            float finalNormalizedPosition = horizontalNormalizedPosition - stepSize;
            finalNormalizedPosition *= (m_ElementCount - 1);
            finalNormalizedPosition = Mathf.Clamp(Mathf.Round(finalNormalizedPosition), 0, m_ElementCount - 1);
            GoToPosition((int)finalNormalizedPosition);

        }

        /// <summary>
        /// Restores snapping after a press that did not become a drag, because in that case
        /// OnEndDrag never runs GoToPosition.
        /// </summary>
        public void OnPointerUp(BaseEventData data) {
            m_Snap = true;
        }

        protected override void LateUpdate() {
            // The base tracks the drag velocity that OnEndDrag reads.
            base.LateUpdate();
            if (m_Snap) {
                // decelerationRate is used as the per-frame lerp factor; e.g. 0.135 closes 13.5%
                // of the remaining gap each frame.
                horizontalNormalizedPosition = Mathf.Lerp(horizontalNormalizedPosition, m_TargetNormalizedPosition, decelerationRate);
            }
        }

    }

}
