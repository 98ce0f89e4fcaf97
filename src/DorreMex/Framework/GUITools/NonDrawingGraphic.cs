/*
 * A Graphic that renders nothing: it emits an empty mesh and ignores material and vertex dirty
 * marks, while still taking part in UI raycasting as a Graphic.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorreMex.Framework.GUITools {
    public class NonDrawingGraphic : Graphic {

        public override void SetMaterialDirty() {
        }

        public override void SetVerticesDirty() {
        }

        protected override void OnPopulateMesh(VertexHelper vh) {
            vh.Clear();
        }
    }
}
