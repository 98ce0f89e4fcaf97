using System;

namespace DorreMex.Framework.EditorTools
{
    /// <summary>
    /// Shows a property in the inspector, so that editing it goes through its setter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ExposePropertyAttribute : Attribute
    {
    }
}
