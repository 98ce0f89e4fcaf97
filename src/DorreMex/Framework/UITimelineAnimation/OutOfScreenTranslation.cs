using UnityEngine;
using UnityEngine.Playables;

namespace DorreMex.Framework.UITimelineAnimation
{
    /// <summary>
    /// Moves the owner's RectTransform between its on-screen anchored position and the one a
    /// parent's size away in m_Direction: in from there when m_Entering, else out to there.
    /// </summary>
    public class OutOfScreenTranslation : PlayableAsset, IUTAClip
    {
        public Vector2 m_OnScreenPosition;
        public Vector2 m_Direction = Vector2.left;
        public bool m_Entering;
        public AnimationCurve m_Curve = AnimationCurve.Linear(0, 0, 1, 1);

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            var target = owner.GetComponent<RectTransform>();
            Vector2 size = ((RectTransform)target.parent).rect.size;
            Vector2 offScreen = m_OnScreenPosition + new Vector2(m_Direction.x * size.x, m_Direction.y * size.y);
            return ScriptPlayable<UTATranslationBehaviour>.Create(graph, new UTATranslationBehaviour
            {
                m_AffectedTransform = target,
                m_AnimationCurve = m_Curve,
                m_From = m_Entering ? offScreen : m_OnScreenPosition,
                m_To = m_Entering ? m_OnScreenPosition : offScreen
            }, 0);
        }
    }
}
