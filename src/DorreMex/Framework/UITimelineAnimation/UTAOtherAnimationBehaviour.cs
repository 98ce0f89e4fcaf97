/*
 * Fires an Animator trigger once, when the clip's behaviour starts playing, so the owner's
 * Animator runs another animation alongside the timeline; nothing happens on later frames or when
 * the clip stops.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace DorreMex.Framework.UITimelineAnimation
{
    public class UTAOtherAnimationBehaviour : PlayableBehaviour
    {
        internal Animator m_Animator;
        internal string m_Trigger;

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            // Like events, the animation starts only on real playback.
            if (info.evaluationType == FrameData.EvaluationType.Playback)
            {
                m_Animator.SetTrigger(m_Trigger);
            }
        }
    }
}
