/*
 * Drives form validation and custom toggles through simulated pointer clicks. The send button
 * gathers the validators under its form root, reports their joined messages and withholds its own
 * click while a main validator fails. Toggles in a group swap which page is shown.
 */
using DorreMex.Framework.Extensions;
using DorreMex.Framework.GUITools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class UITests
    {
        [Fact]
        public void FormCheckValidationRunsTheKeptClickOnlyWhenNoMainValidatorFailsAndSetValueStaysSilent()
        {
            Player.Reset();
            var form = new GameObject("Form");
            var field = new GameObject("Colour");
            field.transform.SetParent(form.transform);
            var validator = field.AddComponent<DropdownFormValidator>();
            validator.m_ErrorMessage = "Pick a colour";
            validator.m_ValidationCallback = FormValidator.ValidationCallback.Checkmark;
            validator.m_ValidationGraphic = new GameObject("Check").AddComponent<Image>();
            Sprite ok = new Sprite(), nok = new Sprite();
            validator.m_ValidationOKSprite = ok;
            validator.m_ValidationNOKSprite = nok;
            // The test never adds a Dropdown, so adding the validator has brought one onto the
            // field.
            var dropdown = field.GetComponent<Dropdown>();
            dropdown.options.Add(new Dropdown.OptionData("Pick one"));
            dropdown.options.Add(new Dropdown.OptionData("Blue"));
            int changes = 0;
            dropdown.onValueChanged.AddListener(v => changes++);
            var size = new GameObject("Size");
            size.transform.SetParent(form.transform);
            var sizeValidator = size.AddComponent<DropdownFormValidator>();
            sizeValidator.m_ErrorMessage = "Pick a size";

            var check = new GameObject("Send").AddComponent<FormCheckValidation>();
            check.m_FormRoot = form.transform;
            string error = null;
            check.m_NOKEvent.AddListener(e => error = e);
            // Likewise the Button comes with FormCheckValidation; sent counts the clicks that the
            // check lets through.
            var button = check.GetComponent<Button>();
            int sent = 0;
            button.onClick.AddListener(() => sent++);
            Player.Frame(0.02f);

            button.OnPointerClick(new PointerEventData());
            Assert.Equal(0, sent);
            // Both dropdowns start unanswered, so the click is held back. Each message arrives
            // followed by a newline, in the order the fields sit under the form.
            Assert.Equal("Pick a colour\nPick a size\n", error);
            validator.enabled = false;
            // After an off-on cycle the checkmark shows the result of the failed check.
            validator.enabled = true;
            Assert.Same(nok, validator.m_ValidationGraphic.sprite);

            dropdown.SetValue(1);
            // SetValue selects the option without raising onValueChanged, and the validator then
            // passes.
            Assert.Equal(0, changes);
            Assert.Equal("Blue", dropdown.StringValue());
            validator.enabled = false;
            validator.enabled = true;
            Assert.Same(ok, validator.m_ValidationGraphic.sprite);
            sizeValidator.m_IsSubValidator = true;
            // Marked as a sub-validator, the still-unanswered size field no longer blocks the
            // send, so the kept click runs once.
            button.OnPointerClick(new PointerEventData());
            Assert.Equal(1, sent);
        }

        [Fact]
        public void ClickingACustomToggleInAGroupTurnsTheOtherOffAndSwapsTheShownPage()
        {
            Player.Reset();
            var group = new GameObject("Tabs").AddComponent<ToggleGroup>();
            CustomToggle first = Tab(group, true), second = Tab(group, false);
            int clicks = 0;
            second.onClickEvent.AddListener(() => clicks++);

            second.OnPointerClick(new PointerEventData());

            Assert.True(second.isOn);
            Assert.False(first.isOn);
            Assert.True(second.TargetObject.activeSelf);
            Assert.False(first.TargetObject.activeSelf);
            Assert.Equal(1, clicks);
        }

        private static CustomToggle Tab(ToggleGroup group, bool on)
        {
            // The tab is built inactive and only activated once its target, state and group are
            // set, so its enable step sees all of them.
            var tab = new GameObject("Tab");
            tab.SetActive(false);
            tab.transform.SetParent(group.transform);
            var toggle = tab.AddComponent<CustomToggle>();
            toggle.TargetObject = new GameObject("Page");
            toggle.isOn = on;
            toggle.group = group;
            tab.SetActive(true);
            return toggle;
        }
    }
}
