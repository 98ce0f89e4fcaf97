/*
 * Invokes its UnityEvent when the clip starts playing, but only during real playback, not when the
 * graph is evaluated by scrubbing or by a manual Evaluate.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;

namespace DorreMex.Framework.UITimelineAnimation
{
    public class UTAEventBehaviour : PlayableBehaviour
    {
        public UnityEvent m_Event;

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            if (info.evaluationType == FrameData.EvaluationType.Playback) Trigger();
        }

        internal void Trigger()
        {
            if (m_Event != null) m_Event.Invoke();
        }
    }
}
