using UnityEngine;
using UnityEngine.Playables;

namespace DorreMex.Framework.UITimelineAnimation
{
    /// <summary>
    /// Starts another animation on the owner's Animator through a trigger; the clip is as long as
    /// that animation.
    /// </summary>
    public class OtherAnimation : PlayableAsset, IUTAClip
    {
        public string m_Trigger;
        public float m_Length = 1;

        public override double duration => m_Length;

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            return ScriptPlayable<UTAOtherAnimationBehaviour>.Create(graph, new UTAOtherAnimationBehaviour
            {
                m_Animator = owner.GetComponent<Animator>(),
                m_Trigger = m_Trigger
            }, 0);
        }
    }
}
