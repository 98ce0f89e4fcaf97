using DorreMex.Framework.Extensions;
using UnityEngine;

namespace DorreMex.Framework.Save
{
    /// <summary>
    /// One PlayerPrefs entry, read once on creation. SetValue changes the value in memory only; Save writes
    /// it and flushes PlayerPrefs to storage. Types other than int, bool and string are stored binarised.
    /// </summary>
    public class PlayerPrefsField<T>
    {
        /// <summary>
        /// Only Replace: a save overwrites the stored value.
        /// </summary>
        public enum MergeMethod
        {
            Replace
        }

        protected readonly string m_Key;
        private T m_Value;

        public PlayerPrefsField(string key, T defaultValue, MergeMethod mergeMethod)
        {
            m_Key = key;
            m_Value = PlayerPrefs.HasKey(key) ? Read() : defaultValue;
        }

        public T GetValue()
        {
            return m_Value;
        }

        public void SetValue(T value)
        {
            m_Value = value;
        }

        public void Save()
        {
            Write(m_Value);
            PlayerPrefs.Save();
        }

        protected virtual T Read()
        {
            return (T)PlayerPrefs.GetString(m_Key).Debinarise();
        }

        protected virtual void Write(T value)
        {
            PlayerPrefs.SetString(m_Key, value.Binarise());
        }
    }

    public class BoolPlayerPrefsField : PlayerPrefsField<bool>
    {
        public BoolPlayerPrefsField(string key, bool defaultValue, MergeMethod mergeMethod) : base(key, defaultValue, mergeMethod)
        {
        }

        protected override bool Read()
        {
            return PlayerPrefs.GetInt(m_Key) != 0;
        }

        protected override void Write(bool value)
        {
            PlayerPrefs.SetInt(m_Key, value ? 1 : 0);
        }
    }

    public class IntPlayerPrefsField : PlayerPrefsField<int>
    {
        public IntPlayerPrefsField(string key, int defaultValue, MergeMethod mergeMethod) : base(key, defaultValue, mergeMethod)
        {
        }

        /// <summary>
        /// Adds delta in memory; Save stores it.
        /// </summary>
        public void AlterValue(int delta)
        {
            SetValue(GetValue() + delta);
        }

        protected override int Read()
        {
            return PlayerPrefs.GetInt(m_Key);
        }

        protected override void Write(int value)
        {
            PlayerPrefs.SetInt(m_Key, value);
        }
    }

    public class StringPlayerPrefsField : PlayerPrefsField<string>
    {
        public StringPlayerPrefsField(string key, string defaultValue, MergeMethod mergeMethod) : base(key, defaultValue, mergeMethod)
        {
        }

        protected override string Read()
        {
            return PlayerPrefs.GetString(m_Key);
        }

        protected override void Write(string value)
        {
            PlayerPrefs.SetString(m_Key, value);
        }
    }
}
