/*
 * Holds one serialized float, 1 by default, that SetFloat writes and other code in this assembly
 * reads with GetFloat.
 */
using UnityEngine;

namespace DorreMex.Framework.UITimelineAnimation
{
    public class UTAFloatGetter : MonoBehaviour
    {
        // the parameter to modify
        [SerializeField]
        private float m_FloatParameter = 1;

        // set the float
        public void SetFloat(float f)
        {
            m_FloatParameter = f;
        }

        internal float GetFloat()
        {
            return m_FloatParameter;
        }
    }
}
