/*
 * A Timeline clip asset that creates a UTAAlphaFadingBehaviour for the CanvasGroup on the track
 * owner, giving it this clip's start alpha, end alpha and curve.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace DorreMex.Framework.UITimelineAnimation
{
    /// <summary>
    /// Fades the alpha of the owner's CanvasGroup from one value to another.
    /// </summary>
    public class AlphaFading : PlayableAsset, IUTAClip
    {
        public float m_From = 1;
        public float m_To;
        public AnimationCurve m_Curve = AnimationCurve.Linear(0, 0, 1, 1);

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            // GetComponent gives null when the owner has no CanvasGroup. The playable has zero
            // inputs.
            return ScriptPlayable<UTAAlphaFadingBehaviour>.Create(graph, new UTAAlphaFadingBehaviour
            {
                m_Group = owner.GetComponent<CanvasGroup>(),
                m_AnimationCurve = m_Curve,
                m_From = m_From,
                m_To = m_To
            }, 0);
        }
    }
}
