using System.Collections.Generic;
using DorreMex.Framework.PatternsAndStructures;
using UnityEngine.UI;

namespace DorreMex.Framework.Localization
{
    /// <summary>
    /// A text showing the localized string of m_TextID. Variables are only stored by SetVariable
    /// and inserted by the next Localize.
    /// </summary>
    public class LocalizedText : Text
    {
        public string m_TextID;

        private readonly Dictionary<string, string> m_Variables = new Dictionary<string, string>();
        private bool m_Forced;

        protected override void Start()
        {
            base.Start();
            if (!m_Forced && !string.IsNullOrEmpty(m_TextID))
            {
                Localize();
            }
        }

        public void SetVariable(string name, int value)
        {
            m_Variables[name] = value.ToString();
        }

        public void SetVariable(string name, string value)
        {
            m_Variables[name] = value;
        }

        public void Localize()
        {
            m_Forced = false;
            text = SingletonMonoBehaviour<LocalizationManager>.Instance.Localize(m_TextID, m_Variables);
        }

        /// <summary>
        /// Shows the text as given, without going through the table.
        /// </summary>
        public void ForceText(string value)
        {
            m_Forced = true;
            text = value;
        }
    }
}
