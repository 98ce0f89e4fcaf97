/*
 * Places active children in a grid hanging from the parent's top centre, with m_RowOrColumnCount
 * cells per row filled left to right.
 */
using UnityEngine;

namespace DorreMex.Framework.GUITools {
    public class CustomGridLayout : BaseCustomLayout {

        public Vector2 m_Spacing;
        public Vector2 m_CellSize;
        public int m_RowOrColumnCount;

        public override void ApplyLayout() {
            // Example: 3 cells of width 100 with spacing 10 give totalSize 320, so the column
            // centres are at -110, 0 and 110.
            float totalSize = m_RowOrColumnCount * m_CellSize.x + (m_RowOrColumnCount - 1) * m_Spacing.x;

            for (int i = 0; i < transform.childCount; i++) {
                RectTransform child = (RectTransform)transform.GetChild(i);
                if (child.gameObject.activeSelf == false) {
                    continue;
                }

                child.pivot = new Vector2(0.5f, 0.5f);

                child.anchorMin = new Vector2(0.5f, 1);
                child.anchorMax = new Vector2(0.5f, 1);

                // The cell comes from the child index i, which counts inactive children too, so a
                // hidden child leaves its cell empty. m_RowOrColumnCount must be above zero for
                // the integer division and modulo.
                child.anchoredPosition = new Vector2((-totalSize + m_CellSize.x) / 2 + (i % m_RowOrColumnCount) * (m_Spacing.x + m_CellSize.x),
                    -(i / m_RowOrColumnCount + 0.5f) * (m_CellSize.y + m_Spacing.y));
            }
        }
    }

}
