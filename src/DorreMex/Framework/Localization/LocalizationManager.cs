using System.Collections.Generic;
using DorreMex.Framework.PatternsAndStructures;
using UnityEngine;
using UnityEngine.Purchasing;

namespace DorreMex.Framework.Localization
{
    /// <summary>
    /// Turns text keys into the texts of m_Language, read from the JSON object (key to text) in
    /// Resources/Localization/&lt;Language&gt;.json on first use. Texts may hold {NAME} variables.
    /// </summary>
    public class LocalizationManager : SingletonMonoBehaviour<LocalizationManager>
    {
        private const string c_TablePath = "Localization/";

        public string m_Language = "English";

        private Dictionary<string, object> m_Texts;

        /// <summary>
        /// Variables are inserted before the case is applied, so Keep also leaves their values as
        /// given. A missing key is shown as the key itself.
        /// </summary>
        public string Localize(string key, Dictionary<string, string> variables = null, LocalizationCase textCase = LocalizationCase.Upper)
        {
            if (m_Texts == null)
            {
                TextAsset table = Resources.Load<TextAsset>(c_TablePath + m_Language);
                m_Texts = (table != null ? MiniJson.JsonDecode(table.text) as Dictionary<string, object> : null) ?? new Dictionary<string, object>();
            }

            object found;
            string text = key ?? string.Empty;
            if (key != null && m_Texts.TryGetValue(key, out found))
            {
                text = (string)found;
            }
            else
            {
                Debug.LogWarning("No " + m_Language + " text for " + key);
            }

            if (variables != null)
            {
                foreach (KeyValuePair<string, string> variable in variables)
                {
                    text = text.Replace("{" + variable.Key + "}", variable.Value);
                }
            }
            return textCase == LocalizationCase.Upper ? text.ToUpperInvariant() : text;
        }
    }
}
