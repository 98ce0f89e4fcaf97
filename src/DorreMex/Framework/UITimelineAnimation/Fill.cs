using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

namespace DorreMex.Framework.UITimelineAnimation
{
    /// <summary>
    /// Fills the owner's Image from m_From to m_To, or to the float of the owner's UTAFloatGetter
    /// when it has one.
    /// </summary>
    public class Fill : PlayableAsset, IUTAClip
    {
        public float m_From;
        public float m_To = 1;
        public AnimationCurve m_Curve = AnimationCurve.Linear(0, 0, 1, 1);

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            return ScriptPlayable<UTAFillBehaviour>.Create(graph, new UTAFillBehaviour
            {
                m_Image = owner.GetComponent<Image>(),
                m_Getter = owner.GetComponent<UTAFloatGetter>(),
                m_AnimationCurve = m_Curve,
                m_From = m_From,
                m_To = m_To
            }, 0);
        }
    }
}
