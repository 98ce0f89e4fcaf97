/*
 * Resizes this RectTransform to the bounding box of its visible children, on whichever axes
 * m_ResizeHorizontal and m_ResizeVertical allow. A child counts as visible when its own GameObject
 * is active and, if it carries a Canvas, that Canvas is enabled. CustomLayoutSystem.BuildLayout
 * calls Resize after the node's layout has placed its children, so the bounds reflect the new
 * positions.
 */
using UnityEngine;

namespace DorreMex.Framework.GUITools {
    [RequireComponent(typeof(BaseCustomLayoutHelper))]
    public class AutoSize : MonoBehaviour {

        public bool m_ResizeHorizontal = true;
        public bool m_ResizeVertical = true;

        public void Resize() {

            // The transform must be a RectTransform, or this cast throws; the same holds for every
            // child cast below.
            RectTransform rectTransform = (RectTransform)transform;
            Vector2 newSize = rectTransform.sizeDelta;

            bool hasVisibleChild = false;
            // The infinities are only read on an enabled axis, and only once at least one visible
            // child has replaced them.
            float minX = float.PositiveInfinity;
            float minY = float.PositiveInfinity;
            float maxX = float.NegativeInfinity;
            float maxY = float.NegativeInfinity;

            for (int i = 0; i < transform.childCount; i++) {
                RectTransform child = (RectTransform)transform.GetChild(i);

                bool isVisible = child.gameObject.activeSelf;
                Canvas childCanvas = child.GetComponent<Canvas>();
                if (childCanvas != null) {
                    isVisible &= childCanvas.enabled;
                }

                if (isVisible) {
                    Rect childRect = child.rect;
                    // child.rect is relative to the child's own pivot, so adding anchoredPosition
                    // measures its extent from its anchor point; e.g. width 100 with pivot 0.5
                    // gives xMin -50 and xMax 50, and anchoredPosition.x 30 shifts that to -20 and
                    // 80.
                    childRect.position += child.anchoredPosition;

                    if (m_ResizeHorizontal) {
                        minX = Mathf.Min(minX, childRect.xMin);
                        maxX = Mathf.Max(maxX, childRect.xMax);
                    }

                    if (m_ResizeVertical) {
                        minY = Mathf.Min(minY, childRect.yMin);
                        maxY = Mathf.Max(maxY, childRect.yMax);
                    }

                    hasVisibleChild = true;
                }
            }

            // The size is the span across all visible children; children spanning -20..80 and
            // 100..150 give a width of 170. sizeDelta equals the size only while this object's
            // anchors meet at a point.
            if (hasVisibleChild) {
                if (m_ResizeHorizontal) {
                    newSize.x = maxX - minX;
                }
                if (m_ResizeVertical) {
                    newSize.y = maxY - minY;
                }
            }
            else {
                // With no visible child, the enabled axes collapse to zero and a disabled axis
                // keeps its current value.
                if (m_ResizeHorizontal) {
                    newSize.x = 0;
                }
                if (m_ResizeVertical) {
                    newSize.y = 0;
                }
            }

            rectTransform.sizeDelta = newSize;
        }

    }


}
