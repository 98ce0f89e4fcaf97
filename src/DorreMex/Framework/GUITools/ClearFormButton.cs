/*
 * A Button that restores every input field and dropdown under m_RootObjectToReset to the values
 * they held when it woke. Awake records plain InputField text, FormattedInputField Value and
 * Dropdown index in three dictionaries and hooks ResetForm to the click. ResetForm walks the same
 * hierarchy, writes the stored values back and raises each control's end-edit or value-changed
 * event, so listeners react as they would to a user edit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DorreMex.Framework.GUITools
{
    public class ClearFormButton : Button
    {
        public Transform m_RootObjectToReset;

        Dictionary<InputField, string> m_InputFieldValues;
        Dictionary<FormattedInputField, string> m_FormattedInputFieldValues;
        Dictionary<Dropdown, int> m_DropdownValues;

        protected override void Awake()
        {
            base.Awake();
            onClick.AddListener(ResetForm);
            m_FormattedInputFieldValues = new Dictionary<FormattedInputField, string>();
            m_InputFieldValues = new Dictionary<InputField, string>();
            // Passing true includes inactive children, so hidden parts of the form are recorded
            // too.
            foreach (var inputField in m_RootObjectToReset.GetComponentsInChildren<InputField>(true))
            {
                // The exact type comparison is not an 'is' test, so subclasses such as
                // FormulaInputField match neither branch and are neither recorded nor reset.
                if(inputField.GetType() == typeof(InputField))
                {
                    m_InputFieldValues[inputField] = inputField.text;
                }
                else if(inputField.GetType() == typeof(FormattedInputField))
                {
                    var fif = (FormattedInputField) inputField;
                    m_FormattedInputFieldValues[fif] = fif.Value;
                }
            }

            m_DropdownValues = new Dictionary<Dropdown, int>();
            foreach (var dropdown in m_RootObjectToReset.GetComponentsInChildren<Dropdown>(true))
            {
                m_DropdownValues[dropdown] = dropdown.value;
            }
        }

        public void ResetForm()
        {
            foreach (var inputField in m_RootObjectToReset.GetComponentsInChildren<InputField>(true))
            {
                if (inputField.GetType() == typeof(InputField))
                {
                    // The lookup needs an entry made in Awake; a field added under the root later
                    // has none, and the indexer throws KeyNotFoundException.
                    ResetInputField(inputField, m_InputFieldValues[inputField]);
                }
                else if (inputField.GetType() == typeof(FormattedInputField))
                {
                    var fif = (FormattedInputField)inputField;
                    // The stored Value goes in as display text, and the raised onEndEdit runs the
                    // field's own UpdateValue listener, which reparses and reformats it.
                    ResetInputField(fif, m_FormattedInputFieldValues[fif]);
                }
            }

            foreach (var dropdown in m_RootObjectToReset.GetComponentsInChildren<Dropdown>(true))
            {
                ResetDropdown(dropdown, m_DropdownValues[dropdown]);
            }
        }

        private void ResetInputField(InputField f, string text = "")
        {
            f.text = text;
            f.onEndEdit.Invoke(text);
        }

        private void ResetDropdown(Dropdown d, int val = 0)
        {
            d.value = val;
            d.onValueChanged.Invoke(d.value);
        }

        private void ResetFormattedInputField(FormattedInputField f, string value="0")
        {
            f.UpdateValue(value);
            f.onEndEdit.Invoke(value);
        }
    }
}
