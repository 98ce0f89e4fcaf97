/*
 * Base for content items that ScrollRectSnapping tells when they become, or stop being, the
 * snapped element.
 */
using UnityEngine;

namespace DorreMex.Framework.GUITools {
    public abstract class ScrollRectSnappingElement : MonoBehaviour {

        public abstract void OnActiveChange(bool active);

    }

}
