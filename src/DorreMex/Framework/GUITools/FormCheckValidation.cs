/*
 * Guards a Button's click behind form validation. Start moves the button's existing onClick
 * listeners aside and installs NewOnClick. NewOnClick runs those listeners only when every active,
 * non-sub validator under m_FormRoot passes; otherwise it raises m_NOKEvent with the collected
 * error messages.
 */
using DorreMex.Framework.EditorTools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DorreMex.Framework.GUITools
{
    [RequireComponent(typeof(Button))]
    public class FormCheckValidation : MonoBehaviour
    {
        public Transform m_FormRoot;
        public ErrorCallback m_NOKEvent;

        string m_LatestErrorMessage;

        Button.ButtonClickedEvent m_BaseButtonEvent;

        public void Start()
        {
            var button = GetComponent<Button>();
            m_BaseButtonEvent = button.onClick;
            // Listeners added to button.onClick after this point go to the new event and run on
            // every click, whether the form is valid or not.
            button.onClick = new Button.ButtonClickedEvent();
            button.onClick.AddListener(NewOnClick);
        }

        private void NewOnClick()
        {
            if (CheckValidation())
            {
                m_BaseButtonEvent.Invoke();
            }
            else
            {
                m_NOKEvent.Invoke(m_LatestErrorMessage);
            }
        }

        private bool CheckValidation()
        {
            m_LatestErrorMessage = string.Empty;

            bool finalValidity = true;

            // Without the includeInactive argument, validators on inactive objects are skipped.
            // Every validator is checked, so all failing messages are gathered, each one followed
            // by a newline.
            foreach (var validator in m_FormRoot.GetComponentsInChildren<FormValidator>())
            {
                if (!validator.m_IsSubValidator && !validator.IsValid())
                {
                    finalValidity = false;
                    m_LatestErrorMessage += validator.m_ErrorMessage + "\n";
                }
            }
            return finalValidity;
        }

        [System.Serializable]
        public class ErrorCallback : UnityEvent<string> { }
    }
}
