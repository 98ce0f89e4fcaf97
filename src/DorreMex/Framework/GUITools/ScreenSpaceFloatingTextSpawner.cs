/*
 * Pools ScreenSpaceFloatingText objects and shows strings through them, queuing strings that
 * cannot be shown yet. Pop takes a free text, marks it busy and starts it at this spawner's
 * height. When the text ends, FreeText returns it to the pool and starts the next waiting string.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorreMex.Framework.GUITools
{
    public class ScreenSpaceFloatingTextSpawner : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_Template;

        [SerializeField]
        private int m_PoolCount;

        [SerializeField]
        private bool m_AllowStack;

        private Queue<ScreenSpaceFloatingText> m_Texts;
        private HashSet<ScreenSpaceFloatingText> m_BusyTexts;

        private Queue<string> m_TextWaitingRoom;

        private void Awake()
        {
            m_Texts = new Queue<ScreenSpaceFloatingText>();
            // The template itself is the first pooled text, so m_PoolCount 3 gives the template
            // plus two clones, and a count of 0 or 1 gives just the template.
            m_Texts.Enqueue(m_Template.GetComponent<ScreenSpaceFloatingText>());
            for (int i = 1; i < m_PoolCount; i++)
            {
                var newText = GameObject.Instantiate(m_Template, transform);
                m_Texts.Enqueue(newText.GetComponent<ScreenSpaceFloatingText>());
            }

            m_TextWaitingRoom = new Queue<string>();
            m_BusyTexts = new HashSet<ScreenSpaceFloatingText>();
        }

        public void Pop(string text)
        {
            // Without stacking, texts wait and show one at a time in arrival order; when stacking,
            // a text waits only while every pooled text is busy.
            if ((!m_AllowStack && m_BusyTexts.Count > 0) || m_Texts.Count == 0)
            {
                m_TextWaitingRoom.Enqueue(text);
            }
            else
            {
                var txt = m_Texts.Dequeue();
                m_BusyTexts.Add(txt);
                txt.Pop(transform, text, FreeText);
            }
            
        }

        private void FreeText(ScreenSpaceFloatingText t)
        {
            m_BusyTexts.Remove(t);
            m_Texts.Enqueue(t);
            if (m_TextWaitingRoom.Count > 0)
            {
                // The waiting string goes back through Pop's rule: with stacking and a pool of 3,
                // five quick Pops show three strings and release the other two, one per finished
                // text.
                Pop(m_TextWaitingRoom.Dequeue());
            }
        }

    }
}
