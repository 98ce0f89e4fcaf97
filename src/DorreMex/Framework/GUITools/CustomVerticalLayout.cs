/*
 * Stacks visible children downward from the parent's top edge. Each child sits below the previous
 * visible one by that child's height plus m_Spacing. Visibility follows the same active-and-Canvas
 * rule as AutoSize.
 */
using UnityEngine;

namespace DorreMex.Framework.GUITools {
    public class CustomVerticalLayout : BaseCustomLayout {

        public int m_Spacing;

        public override void ApplyLayout() {
            RectTransform previousChild = null;

            for (int i = 0; i < transform.childCount; i++) {
                RectTransform child = (RectTransform)transform.GetChild(i);

                bool isVisible = child.gameObject.activeSelf;
                Canvas childCanvas = child.GetComponent<Canvas>();
                if (childCanvas != null) {
                    isVisible &= childCanvas.enabled;
                }

                if (isVisible) {
                    child.pivot = new Vector2(0.5f, 1);
                    // Both vertical anchors are set to 1, so they coincide and sizeDelta.y read
                    // below is the child's actual height; horizontal anchors are kept as they
                    // were.
                    child.anchorMin = new Vector2(child.anchorMin.x, 1);
                    child.anchorMax = new Vector2(child.anchorMax.x, 1);
                    if (previousChild == null) {
                        child.anchoredPosition = new Vector2(0, 0);
                    }
                    else {
                        // Example: the previous child at y 0 with height 40 and spacing 10 puts
                        // this child at y -50. The x position is always reset to 0.
                        child.anchoredPosition = new Vector2(0, previousChild.anchoredPosition.y - (previousChild.sizeDelta.y + m_Spacing));
                    }

                    previousChild = child;
                }
            }
        }

    }

}
