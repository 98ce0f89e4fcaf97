/*
 * Pressing Escape, which Unity reports for the Android back key, raises m_ButtonToClick's onClick
 * listeners. It does so only when that button is interactable and the nearest CanvasGroup on this
 * object or its parents is interactable too, or when there is no such group.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorreMex.Framework.GUITools
{
    public class AndroidBackButton : MonoBehaviour
    {
        public Button m_ButtonToClick;

        public void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                var canvasGroup = GetComponentInParent<CanvasGroup>();

                if (m_ButtonToClick.interactable)
                {
                    if (canvasGroup == null || canvasGroup.interactable)
                    {
                        Action();
                    }
                }
            }
        }

        public void Action()
        {
            m_ButtonToClick.onClick.Invoke();
        }
    }
}
