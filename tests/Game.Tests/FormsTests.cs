// Forms; the validators and FormCheckValidation are in UITests.
using System;
using System.Collections.Generic;
using DorreMex.Framework.GUITools;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class FormsTests
    {
        /// <summary>
        /// Every field hangs under this node, and ClearFormButton resets everything below it.
        /// </summary>
        private readonly Transform m_Form;

        public FormsTests()
        {
            Player.Reset();
            System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            m_Form = Scene.Node("Form").transform;
        }

        /// <summary>
        /// The "{0:N0}" format with "." as group separator shows 1234567 as "1.234.567", while
        /// Value keeps the raw digits.
        /// </summary>
        private T Field<T>(string name, string value) where T : FormattedInputField
        {
            return Scene.Add<T>(name, m_Form, f =>
            {
                f.Value = value;
                f.Format = "{0:N0}";
                f.NumberGroupSeparator = ".";
            });
        }

        /// <summary>
        /// Clicking starts editing, and deactivating ends it, which makes the field reformat its
        /// text.
        /// </summary>
        private static void Type(InputField field, string text)
        {
            Scene.Click(field);
            field.text = text;
            field.DeactivateInputField();
        }

        [Fact]
        public void EditingAVariableReformatsItRecomputesTheFormulaAndClearRestoresTheForm()
        {
            FormattedInputField price = Field<FormattedInputField>("Price", "5"), count = Field<FormattedInputField>("Count", "");
            FormulaInputField total = Field<FormulaInputField>("Total", "");
            total.GetComponent<Formula>().m_Variables = new List<FormattedInputField> { price, count };
            // The placeholders stand for the variables' values in list order. With count empty it
            // is read as 0, so the total is 1234567 × (0 + 1). After count becomes 2 the total is
            // 1234567 × 3 = 3703701.
            total.GetComponent<Formula>().m_Formula = "{0} * ({1} + 1)";
            InputField name = Scene.Add<InputField>("Name", m_Form, f => f.text = "Bob");
            Dropdown size = Scene.Add<Dropdown>("Size", m_Form, d => d.options.AddRange(new[] { new Dropdown.OptionData("S"), new Dropdown.OptionData("M") }));
            ClearFormButton clear = Scene.Add<ClearFormButton>("Clear", null, c => c.m_RootObjectToReset = m_Form);
            int sizeEvents = 0;
            size.onValueChanged.AddListener(v => sizeEvents++);
            Player.Frame(0.1f);

            Type(price, "1234567");
            Assert.Equal("1234567", price.Value);
            Assert.Equal("1.234.567", price.text);
            Assert.Equal("1.234.567", total.text);
            Type(count, "2");
            Assert.Equal("3703701", total.Value);
            name.text = "Alice";
            size.value = 1;

            // Clearing restores every starting value: price goes back to 5, the empty count shows
            // "0" and the total is recomputed as 5 × (0 + 1) = 5. The name returns to "Bob" and
            // the dropdown to its first option.
            Scene.Click(clear);
            Assert.Equal("5", price.Value);
            Assert.Equal("0", count.text);
            Assert.Equal("5", total.text);
            Assert.Equal("Bob", name.text);
            Assert.Equal(0, size.value);
            Assert.Equal(3, sizeEvents);
        }

        [Fact]
        public void FormattedFieldStripsLeadingZerosUsesACommaForDecimalsAndAClickShowsTheRawValue()
        {
            FormattedInputField field = Field<FormattedInputField>("Amount", "");
            field.Format = "{0:N1}";
            field.RemoveTrailingZeros = true;
            string ended = null;
            field.onEndEdit.AddListener(v => ended = v);

            // Leading zeros are stripped from Value. The display swaps the separators, giving "."
            // for groups and "," for decimals.
            field.UpdateValue("0012345.5");
            Assert.Equal("12345.5", field.Value);
            Assert.Equal("12.345,5", field.text);
            Assert.Null(ended);
            // Passing true also raises onEndEdit with the raw value; "000" is kept as Value and
            // shown as "0,0".
            field.UpdateValue("000", true);
            Assert.Equal("000", field.Value);
            Assert.Equal("0,0", field.text);
            Assert.Equal("000", ended);
            field.UpdateValue("");
            Assert.Equal("0,0", field.text);
            // Text that is not a number throws FormatException, while empty text shows the
            // formatted zero.
            Assert.Throws<FormatException>(() => field.UpdateValue("12a"));

            field.UpdateValue("42.5");
            // A click shows the raw value for editing.
            Scene.Click(field);
            Assert.Equal("42.5", field.text);
            field.ClearOnClick = true;
            field.interactable = false;
            // With ClearOnClick set, the click empties Value even on a non-interactable field, but
            // the displayed text stays. The empty value reads as 0.
            Scene.Click(field);
            Assert.Equal("", field.Value);
            Assert.Equal("42.5", field.text);
            Assert.Equal(0, field.GetFloatValue(null));
        }
    }
}
