/*
 * Runs a bottom-up layout pass: for each node it first recurses into every direct child that
 * carries a BaseCustomLayoutHelper, then applies the node's own layout, then its AutoSize.
 */
using UnityEngine;

namespace DorreMex.Framework.GUITools {
    public static class CustomLayoutSystem {

        public static void BuildLayout(BaseCustomLayoutHelper helper) {

            Transform rectTransform = helper.transform;
            // Children are finished before their parent, so a parent's layout sees sizes already
            // set by the children's AutoSize. A child without a helper stops the recursion below
            // it.
            for (int i = 0; i < rectTransform.childCount; i++) {

                BaseCustomLayoutHelper childHelper = rectTransform.GetChild(i).GetComponent<BaseCustomLayoutHelper>();
                if (childHelper != null) {
                    BuildLayout(childHelper);
                }
            }

            BaseCustomLayout layout = helper.GetComponent<BaseCustomLayout>();
            if (layout != null) {
                layout.ApplyLayout();
            }

            // AutoSize runs after ApplyLayout so the bounds it measures use the freshly placed
            // children.
            AutoSize autoSize = helper.GetComponent<AutoSize>();
            if (autoSize != null) {
                autoSize.Resize();
            }
        }

    }

}
