/*
 * A Timeline clip asset that creates a UTAMaterialColorBehaviour for the material of the owner's
 * Graphic, giving it the colour property, both colours and the curve.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

namespace DorreMex.Framework.UITimelineAnimation
{
    /// <summary>
    /// Blends a colour property of the material of the owner's Graphic from one colour to another.
    /// </summary>
    public class MaterialColor : PlayableAsset, IUTAClip
    {
        /// <summary>
        /// Converted to a shader property ID each time CreatePlayable runs.
        /// </summary>
        public string m_Property = "_Color";
        public Color m_From = Color.white;
        public Color m_To = Color.white;
        public AnimationCurve m_Curve = AnimationCurve.Linear(0, 0, 1, 1);

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            // The owner must have a Graphic, or the material read throws when the playable is
            // created.
            return ScriptPlayable<UTAMaterialColorBehaviour>.Create(graph, new UTAMaterialColorBehaviour
            {
                m_Material = owner.GetComponent<Graphic>().material,
                m_PropertyID = Shader.PropertyToID(m_Property),
                m_AnimationCurve = m_Curve,
                m_From = m_From,
                m_To = m_To
            }, 0);
        }
    }
}
