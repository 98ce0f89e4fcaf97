/*
 * A form validator that passes when its Dropdown has any option other than index 0 selected.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorreMex.Framework.GUITools
{
    [RequireComponent(typeof(Dropdown))]
    public class DropdownFormValidator : FormValidator
    {
        public enum ValidationType
        {
            NonZero
        }

        public ValidationType m_ValidationType;

        private Dropdown m_Dropdown;

        public void Awake()
        {
            // Awake runs before the base OnEnable, so m_Dropdown is set when ValidateInput first
            // calls IsValid.
            m_Dropdown = GetComponent<Dropdown>();
		}

        public override bool IsValid()
        {
            switch (m_ValidationType)
            {
                default:
                    return m_Dropdown.value != 0;
            }
        }
    }
}
