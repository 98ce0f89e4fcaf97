/*
 * A FormattedInputField whose value is the result of the Formula on the same object, recomputed
 * whenever any of the formula's variable fields ends an edit.
 */
using UnityEngine;

namespace DorreMex.Framework.GUITools
{
    [RequireComponent(typeof(Formula))]
    public class FormulaInputField : FormattedInputField
    {
        private Formula m_Formula;

        protected override void Awake()
        {
            base.Awake();
            m_Formula = GetComponent<Formula>();
        }

        protected override void Start()
        {
            base.Start();
            m_Formula.AddListener(Evaluate);
        }

        private void Evaluate(string v = "")
        {
            // Passing triggerEvent true raises this field's onEndEdit, so a formula that uses this
            // field as a variable recomputes in turn.
            UpdateValue(m_Formula.EvaluateFormula().ToString(), true);
        }
    }
}
