/*
 * Blends a material colour property, found by its shader property id, between two colours;
 * Color.Lerp clamps progress to 0..1, so 0.5 gives their midpoint.
 */
using UnityEngine;

namespace DorreMex.Framework.UITimelineAnimation
{
    public class UTAMaterialColorBehaviour : UTACurvePlayableBehaviour
    {
        internal Material m_Material;
        internal int m_PropertyID;
        internal Color m_From;
        internal Color m_To;

        protected override void Apply(float progress)
        {
            m_Material.SetColor(m_PropertyID, Color.Lerp(m_From, m_To, progress));
        }
    }
}
