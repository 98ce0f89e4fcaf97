using System;
using UnityEngine;

namespace DorreMex.Framework.EditorTools
{
    /// <summary>
    /// Marks the string field holding the Resources path of the named field's asset; see ScriptableObjectExtended.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class LoadOnDemandAttribute : PropertyAttribute
    {
        public readonly string m_TargetFieldName;

        public LoadOnDemandAttribute(string targetFieldName)
        {
            m_TargetFieldName = targetFieldName;
        }
    }
}
