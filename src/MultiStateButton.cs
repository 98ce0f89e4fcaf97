/*
 * A Button that advances to the next state on each click. For that state, it applies the sprite
 * and colour to the Image on m_AffectedImage's object and invokes the state's UnityEvent. The
 * state count is the length of the longest of the three lists, so a shorter list leaves its
 * property unchanged for the later states.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MultiStateButton : Button {

    public Graphic m_AffectedImage;
    public List<Sprite> m_ButtonTextures;
    public List<Color> m_ButtonColors;
    public List<UnityEvent> m_ButtonEvents;
    public int m_ButtonState = 0;
    private int m_StateCount;

    protected override void Awake() {
        base.Awake();

        // Example: 3 sprites, 2 colours and 0 events give 3 states.
        m_StateCount =
            Mathf.Max(m_ButtonTextures.Count, m_ButtonEvents.Count, m_ButtonColors.Count);

        if (m_ButtonTextures == null) {
            m_ButtonTextures = new List<Sprite>();
        }

        if (m_ButtonEvents == null) {
            m_ButtonEvents = new List<UnityEvent>();
        }

        if (m_ButtonColors == null) {
            m_ButtonColors = new List<Color>();
        }
    }

    protected override void Start() {
        base.Start();
    }

    public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData) {
        base.OnPointerClick(eventData);
        Toggle();
    }

    public void Toggle() {
        // The state wraps to 0 after the last one, e.g. state 2 of 3 goes to 0; at least one list
        // must be non-empty or the modulo divides by zero.
        m_ButtonState = (m_ButtonState + 1) % m_StateCount;
        OnButtonStateChange(true);
    }

    /// <summary>
    /// Passing false refreshes only the visuals for the current m_ButtonState, without invoking its
    /// event.
    /// </summary>
    public void OnButtonStateChange(bool logic) {
        if (m_ButtonState < m_ButtonTextures.Count && m_ButtonTextures[m_ButtonState] != null) {
            m_AffectedImage.GetComponent<Image>().sprite = m_ButtonTextures[m_ButtonState];
        }

        if (m_ButtonState < m_ButtonColors.Count) {
            // m_AffectedImage's object must also carry an Image, since the sprite and colour are
            // applied through GetComponent<Image>.
            m_AffectedImage.GetComponent<Image>().color = m_ButtonColors[m_ButtonState];
        }

        if (logic) {
            LogicButtonStateChange();
        }
    }

    private void LogicButtonStateChange() {
        // A null entry or a state beyond the event list simply fires nothing.
        if (m_ButtonState < m_ButtonEvents.Count && m_ButtonEvents[m_ButtonState] != null) {
            m_ButtonEvents[m_ButtonState].Invoke();
        }
    }
}
