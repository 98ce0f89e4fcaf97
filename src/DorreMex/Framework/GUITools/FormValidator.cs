/*
 * Base for form field checks: subclasses define IsValid. FormCheckValidation reads IsValid and
 * m_ErrorMessage unless m_IsSubValidator is set, and ValidateInput shows the result as an OK or
 * NOK sprite when the callback is Checkmark.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorreMex.Framework.GUITools
{
    public abstract class FormValidator : MonoBehaviour
    {
        public enum ValidationCallback
        {
            DoNothing,
            Checkmark
        }
        public ValidationCallback m_ValidationCallback;
        public Image m_ValidationGraphic;
        public Sprite m_ValidationOKSprite;
        public Sprite m_ValidationNOKSprite;

        public string m_ErrorMessage;

        public bool m_IsSubValidator;

        public void OnEnable()
        {
            // Checks once each time the object is enabled; Checkmark mode needs
            // m_ValidationGraphic to be assigned.
            ValidateInput();
        }

        public abstract bool IsValid();

        protected void ValidateInput()
        {
            bool validity = IsValid();

            switch (m_ValidationCallback)
            {
                case ValidationCallback.Checkmark:
                    m_ValidationGraphic.sprite = validity ? m_ValidationOKSprite : m_ValidationNOKSprite;
                    break;
                default: break;
            }
        }

    }
}
