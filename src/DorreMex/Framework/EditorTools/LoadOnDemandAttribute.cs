using System;
using UnityEngine;

namespace DorreMex.Framework.EditorTools
{
    /// <summary>
    /// Marks a string field holding the Resources path of the asset that ScriptableObjectExtended.Load puts
    /// into the field named TargetFieldName.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class LoadOnDemandAttribute : PropertyAttribute
    {
        public readonly string TargetFieldName;

        public LoadOnDemandAttribute(string targetFieldName)
        {
            TargetFieldName = targetFieldName;
        }
    }
}
