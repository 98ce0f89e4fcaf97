/*
 * Tints a list of UI Graphics with one shared color: setting Color stores it in the serialized
 * m_Color and copies it to each non-null Graphic in m_Graphics.
 */
using DorreMex.Framework.EditorTools;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DorreMex.Framework.GUITools
{
    public class ColorGroup : MonoBehaviour
    {
        [SerializeField]
        private string m_GroupName;

        [ExposeProperty]
        public Color Color
        {
            get
            {
                return m_Color;
            }
            set
            {
                m_Color = value;
                UpdateColors(value);
            }
        }

        [SerializeField]
        private List<Graphic> m_Graphics;
        [HideInInspector]
        [SerializeField]
        private Color m_Color;

        /// <summary>
        /// Graphics change color only through the Color setter; changing m_Color or the list alone
        /// leaves them as they were.
        /// </summary>
        private void UpdateColors(Color color)
        {
            foreach (Graphic graphic in m_Graphics)
            {
                if (graphic != null)
                {
                    graphic.color = color;
                }
            }
        }
    }
}
