using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorreMex.Framework.PatternsAndStructures
{
    /// <summary>
    /// Dictionary kept as two serialized lists, rebuilt after deserialization.
    /// </summary>
    [Serializable]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
    {
        /// <summary>
        /// Only these two lists are serialized. Entry i of m_Keys pairs with entry i of m_Values.
        /// </summary>
        [SerializeField]
        private List<TKey> m_Keys = new List<TKey>();
        [SerializeField]
        private List<TValue> m_Values = new List<TValue>();

        public void OnBeforeSerialize()
        {
            // Clearing first makes the lists mirror the current contents instead of adding to
            // them.
            m_Keys.Clear();
            m_Values.Clear();
            foreach (KeyValuePair<TKey, TValue> pair in this)
            {
                m_Keys.Add(pair.Key);
                m_Values.Add(pair.Value);
            }
        }

        public void OnAfterDeserialize()
        {
            // The indexer lets a repeated key keep its last value. Entries past the shorter list
            // are dropped: 3 keys and 2 values give 2 entries.
            Clear();
            for (int i = 0; i < System.Math.Min(m_Keys.Count, m_Values.Count); i++)
            {
                this[m_Keys[i]] = m_Values[i];
            }
        }
    }
}
