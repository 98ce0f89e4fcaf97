// Stand-in for Unity's native Instantiate (serialized-field copy with reference remapping), written from the callers in src/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.StandIn
{
    internal static class Cloner
    {
        private static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();

        internal static Object Clone(Object original, Transform parent, bool worldSpace)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject root = original as GameObject ?? (original as Component)?.m_GameObject;
            if (root == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>(), 0);
                copy.name = original.name + "(Clone)";
                (copy as ScriptableObject)?.Wake();
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            foreach (GameObject source in Engine.Subtree(root))
            {
                GameObject clone = new GameObject(source == root ? source.name + "(Clone)" : source.name);
                clone.tag = source.tag;
                clone.layer = source.layer;
                clone.SetActive(source != root && source.activeSelf);
                map[source] = clone;
                if (source.m_Transform is RectTransform)
                {
                    clone.m_Transform.ReplaceWith(new RectTransform());
                }
                if (source != root)
                {
                    Transform cloneParent = (Transform)map[source.m_Transform.m_Parent];
                    clone.m_Transform.m_Parent = cloneParent;
                    cloneParent.m_Children.Add(clone.m_Transform);
                }
                foreach (Component c in source.m_Components)
                {
                    if (c is Transform)
                    {
                        map[c] = clone.m_Transform;
                        continue;
                    }
                    Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    clone.Attach(copy);
                    if (copy is MonoBehaviour behaviour)
                    {
                        Engine.s_Behaviours.Add(behaviour);
                    }
                    map[c] = copy;
                }
            }
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map, 0);
                }
            }
            GameObject result = (GameObject)map[root];
            if (parent != null)
            {
                result.m_Transform.SetParent(parent, false);
            }
            if (parent == null || worldSpace)
            {
                result.m_Transform.position = root.m_Transform.position;
            }
            result.SetActive(root.activeSelf);
            return map[original];
        }

        /// <summary>Copies the fields Unity serializes: public or [SerializeField], not [NonSerialized], of a serializable type.</summary>
        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            (source as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            foreach (FieldInfo field in SerializedFields(source.GetType()))
            {
                field.SetValue(target, CopyValue(field.GetValue(source), map, depth + 1));
            }
            (target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        internal static List<FieldInfo> SerializedFields(Type type)
        {
            if (!s_Fields.TryGetValue(type, out List<FieldInfo> list))
            {
                list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType, true))
                        {
                            list.Add(f);
                        }
                    }
                }
                s_Fields[type] = list;
            }
            return list;
        }

        internal static bool IsSerializable(Type t, bool allowList)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return allowList && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), false);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return allowList && IsSerializable(t.GetGenericArguments()[0], false);
            }
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && t.Assembly != typeof(object).Assembly
                && !typeof(Delegate).IsAssignableFrom(t);
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            // A null field stays null in the copy here; Unity's serializer cannot store null for a
            // [Serializable] class field, so the clone Unity makes gets a new instance there
            // instead.
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                return value;
            }
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                }
                return copy;
            }
            if (value is IList list)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map, depth));
                }
                return copy;
            }
            if (depth > 10)
            {
                return null;
            }
            object result = NewInstance(value.GetType());
            CopyFields(value, result, map, depth);
            return result;
        }

        internal static object NewInstance(Type type)
        {
            return type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
                ? RuntimeHelpers.GetUninitializedObject(type) : Activator.CreateInstance(type, true);
        }

        /// <summary>What Unity's serializer gives a new object: "" for a null string, an empty list or array, a new instance of a null [Serializable] class.</summary>
        internal static void FillSerializedFields(object target, int depth)
        {
            if (depth > 10)
            {
                return;
            }
            foreach (FieldInfo field in SerializedFields(target.GetType()))
            {
                Type type = field.FieldType;
                object value = field.GetValue(target);
                if (value == null && !typeof(Object).IsAssignableFrom(type))
                {
                    value = type == typeof(string) ? "" : type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : NewInstance(type);
                    field.SetValue(target, value);
                }
                if (value is IList list)
                {
                    foreach (object item in list)
                    {
                        FillNested(item, depth);
                    }
                }
                else
                {
                    FillNested(value, depth);
                }
            }
        }

        private static void FillNested(object value, int depth)
        {
            if (value != null && !(value is string) && !(value is Object) && !value.GetType().IsValueType)
            {
                FillSerializedFields(value, depth + 1);
            }
        }
    }
}
