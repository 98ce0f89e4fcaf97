/*
 * A Timeline clip asset that creates a UTATranslationBehaviour for the owner's RectTransform,
 * giving it this clip's start position, end position and curve.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace DorreMex.Framework.UITimelineAnimation
{
    /// <summary>
    /// Moves the owner's RectTransform from one anchored position to another.
    /// </summary>
    public class FromToTranslation : PlayableAsset, IUTAClip
    {
        public Vector2 m_From;
        public Vector2 m_To;
        public AnimationCurve m_Curve = AnimationCurve.Linear(0, 0, 1, 1);

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            // GetComponent gives null when the owner has no RectTransform. The playable has zero
            // inputs.
            return ScriptPlayable<UTATranslationBehaviour>.Create(graph, new UTATranslationBehaviour
            {
                m_AffectedTransform = owner.GetComponent<RectTransform>(),
                m_AnimationCurve = m_Curve,
                m_From = m_From,
                m_To = m_To
            }, 0);
        }
    }
}
