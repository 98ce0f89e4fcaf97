using System;
using System.Reflection;
using UnityEngine;

namespace DorreMex.Framework.EditorTools
{
    /// <summary>
    /// Asset whose heavy references are loaded on demand: each [LoadOnDemand("Field")] string holds the
    /// Resources path of the object that Load puts into Field and Unload clears.
    /// </summary>
    public class ScriptableObjectExtended : ScriptableObject
    {
        public const string c_ObjectResourcePath = "";
        public const string c_ObjectFullPath = "Assets/Resources/";

        private const BindingFlags c_FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Loads the field named fieldName, or every on-demand field when it is null. Resources here answer
        /// at once, so an asynchronous load completes before returning as well.
        /// </summary>
        public void Load(string fieldName, bool async = false)
        {
            ForEachOnDemandField(fieldName, (target, path) =>
            {
                UnityEngine.Object asset = string.IsNullOrEmpty(path) ? null : Resources.Load(path, target.FieldType);
                if (asset == null)
                {
                    Debug.LogError("Cannot load " + target.Name + " of " + name + " from '" + path + "'");
                    return;
                }
                target.SetValue(this, asset);
            });
        }

        public void Unload(string fieldName)
        {
            ForEachOnDemandField(fieldName, (target, path) => target.SetValue(this, null));
        }

        private void ForEachOnDemandField(string fieldName, Action<FieldInfo, string> action)
        {
            for (Type type = GetType(); type != typeof(ScriptableObjectExtended); type = type.BaseType)
            {
                foreach (FieldInfo pathField in type.GetFields(c_FieldFlags))
                {
                    var attribute = pathField.GetCustomAttribute<LoadOnDemandAttribute>();
                    if (attribute == null || (fieldName != null && attribute.m_TargetFieldName != fieldName))
                    {
                        continue;
                    }

                    FieldInfo target = FindField(attribute.m_TargetFieldName);
                    if (target == null)
                    {
                        Debug.LogError("No field " + attribute.m_TargetFieldName + " on " + GetType().Name);
                        continue;
                    }
                    action(target, (string)pathField.GetValue(this));
                }
            }
        }

        private FieldInfo FindField(string fieldName)
        {
            for (Type type = GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(fieldName, c_FieldFlags);
                if (field != null)
                {
                    return field;
                }
            }
            return null;
        }
    }
}
