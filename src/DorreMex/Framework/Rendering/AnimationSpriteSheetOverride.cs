using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorreMex.Framework.Rendering
{
    /// <summary>
    /// Holds one character's sprites for the expressions that the shared animations name.
    /// </summary>
    public class AnimationSpriteSheetOverride : MonoBehaviour
    {
        [Serializable]
        public class ExpressionSprite
        {
            public string m_Expression;
            public Sprite m_Sprite;
        }

        public List<ExpressionSprite> m_Sprites = new List<ExpressionSprite>();

        /// <summary>
        /// Null when this sheet has no sprite for the expression.
        /// </summary>
        public Sprite GetSprite(string expression)
        {
            for (int i = 0; i < m_Sprites.Count; i++)
            {
                if (m_Sprites[i].m_Expression == expression)
                {
                    return m_Sprites[i].m_Sprite;
                }
            }
            return null;
        }
    }
}
