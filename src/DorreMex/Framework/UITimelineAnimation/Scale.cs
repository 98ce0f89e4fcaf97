/*
 * Timeline clip asset that builds, for each graph, a UTAScaleBehaviour playable aimed at the
 * owner's RectTransform, handing it the asset's start scale, end scale and curve.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace DorreMex.Framework.UITimelineAnimation
{
    /// <summary>
    /// Scales the owner's RectTransform from one local scale to another.
    /// </summary>
    public class Scale : PlayableAsset, IUTAClip
    {
        /// <summary>
        /// The defaults grow the element from zero to its normal size along a straight 0-to-1
        /// curve.
        /// </summary>
        public Vector3 m_From = Vector3.zero;
        public Vector3 m_To = Vector3.one;
        public AnimationCurve m_Curve = AnimationCurve.Linear(0, 0, 1, 1);

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            return ScriptPlayable<UTAScaleBehaviour>.Create(graph, new UTAScaleBehaviour
            {
                m_AffectedTransform = owner.GetComponent<RectTransform>(),
                m_AnimationCurve = m_Curve,
                m_From = m_From,
                m_To = m_To
            }, 0);
        }
    }
}
