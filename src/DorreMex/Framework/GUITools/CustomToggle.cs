/*
 * A Toggle that keeps TargetObject active exactly while it is on, and raises onClickEvent when a
 * pointer click leaves it on.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorreMex.Framework.GUITools
{
    /// <summary>
    /// Custom toggle component that shows its target object while it is on.
    /// </summary>
    public class CustomToggle : Toggle
    {
        public GameObject TargetObject;

        [SerializeField]
        public UnityEngine.Events.UnityEvent onClickEvent;

        protected override void Awake()
        {
            base.Awake();
            TargetObject.SetActive(isOn);
            onValueChanged.AddListener(EnableObject);
        }

        public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // The base click flips isOn first, so onClickEvent fires only for clicks after which
            // the toggle is on.
            base.OnPointerClick(eventData);

            if(isOn)
                onClickEvent.Invoke();
        }

        private void EnableObject(bool val)
        {
            TargetObject.SetActive(val);
        }
    }
}
