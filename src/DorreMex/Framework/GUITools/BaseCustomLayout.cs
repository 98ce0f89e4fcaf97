/*
 * Declares the base for layouts that CustomLayoutSystem applies, and the empty helper component
 * that makes a node part of that recursive pass.
 */
using UnityEngine;

namespace DorreMex.Framework.GUITools {
    [DisallowMultipleComponent]
    [RequireComponent(typeof(BaseCustomLayoutHelper))]
    public abstract class BaseCustomLayout : MonoBehaviour {

        public abstract void ApplyLayout();

    }

    public class BaseCustomLayoutHelper : MonoBehaviour {

    }

}
