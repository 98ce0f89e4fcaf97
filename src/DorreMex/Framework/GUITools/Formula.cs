/*
 * Evaluates the expression string m_Formula over the Values of a list of FormattedInputFields, and
 * lets callers subscribe to the end-edit events of all of them.
 */
using System.Collections.Generic;
using DorreMex.Framework.Extensions;
using UnityEngine;
using UnityEngine.Events;

namespace DorreMex.Framework.GUITools
{
    public class Formula : MonoBehaviour
    {
        public List<FormattedInputField> m_Variables;

        public string m_Formula;

        public float EvaluateFormula()
        {
            float[] values = new float[m_Variables.Count];
            for (int i = 0; i < m_Variables.Count; i++)
            {
                if (m_Variables[i].Value == string.Empty)
                {
                    values[i] = 0;
                }
                else
                {
                    // values[i] comes from m_Variables[i], so list order is the order the
                    // evaluator receives; float.Parse uses the current culture and throws on
                    // non-numeric text.
                    values[i] = float.Parse(m_Variables[i].Value);
                }
            }
            return Math.ExpressionEvaluator.Evaluate(m_Formula, values);
        }

        public void AddListener(UnityAction<string> listener)
        {
            for (int i = 0; i < m_Variables.Count; i++)
            {
                var fif = m_Variables[i];
                // Null entries are logged with this object's path and skipped rather than
                // throwing.
                if (fif != null)
                {
                    fif.onEndEdit.AddListener(listener);
                }
                else
                {
                    Debug.LogError("Variable #" + i + " on formula input field " + transform.GetPath() + " is null");
                }
            }
        }
    }
}
