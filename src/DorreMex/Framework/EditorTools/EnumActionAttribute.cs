/*
 * Lets a method attribute carry an enum Type in a public field; the attribute only stores that
 * Type.
 */
using System;
using UnityEngine;

namespace DorreMex.Framework.EditorTools
{
    [System.AttributeUsage(System.AttributeTargets.Method)]
    public class EnumActionAttribute : PropertyAttribute
    {
        public Type enumType;

        public EnumActionAttribute(Type enumType)
        {
            this.enumType = enumType;
        }
    }
}
