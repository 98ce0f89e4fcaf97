// Stand-in for Unity's native engine core (object registry, messages, destruction), written from the callers in src/.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class Engine
    {
        internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<Object> s_DestroyQueue = new List<Object>();
        internal static bool s_AtEndOfFrame;

        /// <summary>Brings every behaviour under the object up to date with its active state.</summary>
        internal static void RefreshHierarchy(GameObject root)
        {
            foreach (GameObject go in Subtree(root))
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    (c as MonoBehaviour)?.Refresh();
                }
            }
        }

        internal static List<GameObject> Subtree(GameObject root)
        {
            List<GameObject> list = new List<GameObject> { root };
            for (int i = 0; i < list.Count; i++)
            {
                foreach (Transform child in list[i].m_Transform.m_Children)
                {
                    list.Add(child.m_GameObject);
                }
            }
            return list;
        }

        internal static void ScheduleDestroy(Object obj)
        {
            if ((object)obj != null && !s_DestroyQueue.Contains(obj))
            {
                s_DestroyQueue.Add(obj);
            }
        }

        internal static void FlushDestroyQueue()
        {
            while (s_DestroyQueue.Count > 0)
            {
                Object obj = s_DestroyQueue[0];
                s_DestroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        /// <summary>OnDisable for live behaviours, then OnDestroy for awoken ones; removed from the parent.</summary>
        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed)
            {
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Can't destroy a Transform; destroy its GameObject instead.");
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                List<GameObject> all = Subtree(go);
                List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
                all.ForEach(g => g.m_Components.ForEach(c => { if (c is MonoBehaviour mb) behaviours.Add(mb); }));
                Disable(behaviours);
                go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
                go.m_Transform.m_Parent = null;
                foreach (GameObject g in all)
                {
                    g.m_Destroyed = true;
                    g.m_Components.ForEach(c => c.m_Destroyed = true);
                    s_GameObjects.Remove(g);
                }
                behaviours.ForEach(b => s_Behaviours.Remove(b));
                return;
            }
            if (obj is MonoBehaviour behaviour)
            {
                Disable(new List<MonoBehaviour> { behaviour });
                s_Behaviours.Remove(behaviour);
            }
            else if (obj is ScriptableObject)
            {
                Messages.Send(obj, "OnDisable");
                Messages.Send(obj, "OnDestroy");
            }
            (obj as Component)?.m_GameObject.m_Components.Remove((Component)obj);
            obj.m_Destroyed = true;
        }

        private static void Disable(List<MonoBehaviour> behaviours)
        {
            foreach (MonoBehaviour b in behaviours)
            {
                b.StopAllCoroutines();
                if (b.m_Live)
                {
                    b.m_Live = false;
                    Messages.Send(b, "OnDisable");
                }
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.m_Awoken)
                {
                    b.m_Awoken = false;
                    Messages.Send(b, "OnDestroy");
                }
            }
        }
    }

    /// <summary>Finds message methods by name on any access level, declared or inherited.</summary>
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static void Send(object target, string name, params object[] args)
        {
            MethodInfo method = Find(target.GetType(), name, args.Length);
            if (method == null)
            {
                return;
            }
            try
            {
                object result = method.Invoke(target, args);
                // Any message that returns an IEnumerator is run as a coroutine in this stub;
                // Unity allows that only for some messages such as Start and logs an error for
                // others such as Update.
                if (result is System.Collections.IEnumerator routine && target is MonoBehaviour mb)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        private static MethodInfo Find(Type type, string name, int argCount)
        {
            if (!s_Cache.TryGetValue((type, name, argCount), out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length == argCount && !m.IsAbstract)
                        {
                            found = m;
                            break;
                        }
                    }
                }
                s_Cache[(type, name, argCount)] = found;
            }
            return found;
        }
    }
}
