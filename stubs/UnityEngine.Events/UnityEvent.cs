// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityAction), written from its callers in src/.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        private const BindingFlags c_Flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        [SerializeField] private List<PersistentCall> m_PersistentCalls;
        [NonSerialized] private List<Delegate> m_Calls;

        protected List<Delegate> Calls
        {
            get { return m_Calls ?? (m_Calls = new List<Delegate>()); }
        }

        /// <summary>
        /// Stands in for a listener wired in the Inspector: serialized, so Instantiate copies it with its target remapped.
        /// The argument is a fixed int, float, string, bool or Object, as the Inspector offers; null passes the event's own.
        /// </summary>
        public void AddPersistentListener(Object target, string methodName, object argument = null)
        {
            // In Unity, persistent listeners are added through the editor-only UnityEventTools,
            // not through the event itself, and the mode values there differ; here any code may
            // add one, and these mode numbers belong only to this stub.
            int mode = argument == null ? 0 : argument is int ? 1 : argument is float ? 2 : argument is string ? 3 : argument is bool ? 4 : 5;
            if (mode == 5 && !(argument is Object))
            {
                throw new ArgumentException("Unsupported persistent argument " + argument.GetType().Name);
            }
            if (m_PersistentCalls == null)
            {
                m_PersistentCalls = new List<PersistentCall>();
            }
            m_PersistentCalls.Add(new PersistentCall
            {
                m_Target = target,
                m_MethodName = methodName,
                m_Mode = mode,
                m_IntArgument = mode == 1 ? (int)argument : 0,
                m_FloatArgument = mode == 2 ? (float)argument : 0,
                m_StringArgument = argument as string,
                m_BoolArgument = mode == 4 && (bool)argument,
                m_ObjectArgument = argument as Object
            });
        }

        /// <summary>Persistent calls run first, as in Unity; a destroyed target is skipped.</summary>
        protected void InvokePersistent(params object[] args)
        {
            if (m_PersistentCalls == null)
            {
                return;
            }
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                if (call.m_Target == null)
                {
                    continue;
                }
                object[] callArgs = call.m_Mode == 0 ? args : new[] { call.Argument };
                MethodInfo method = Array.Find(call.m_Target.GetType().GetMethods(c_Flags), m => m.Name == call.m_MethodName && Fits(m.GetParameters(), callArgs))
                    ?? Array.Find(call.m_Target.GetType().GetMethods(c_Flags), m => m.Name == call.m_MethodName && m.GetParameters().Length == 0);
                if (method == null)
                {
                    throw new MissingMethodException(call.m_Target.GetType().Name, call.m_MethodName);
                }
                try
                {
                    method.Invoke(call.m_Target, method.GetParameters().Length == 0 ? null : callArgs);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        private static bool Fits(ParameterInfo[] parameters, object[] args)
        {
            if (parameters.Length != args.Length)
            {
                return false;
            }
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] != null && !parameters[i].ParameterType.IsInstanceOfType(args[i]))
                {
                    return false;
                }
            }
            return true;
        }

        [Serializable]
        private class PersistentCall
        {
            public Object m_Target;
            public string m_MethodName;
            public int m_Mode;
            public int m_IntArgument;
            public float m_FloatArgument;
            public string m_StringArgument;
            public bool m_BoolArgument;
            public Object m_ObjectArgument;

            public object Argument
            {
                get
                {
                    switch (m_Mode)
                    {
                        case 1: return m_IntArgument;
                        case 2: return m_FloatArgument;
                        case 3: return m_StringArgument;
                        case 4: return m_BoolArgument;
                        default: return m_ObjectArgument;
                    }
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        /// <summary>
        /// Unity's UnityEvent also has RemoveListener and RemoveAllListeners; this stub has only
        /// AddListener, so a runtime listener stays for as long as the event object exists.
        /// </summary>
        public void AddListener(UnityAction call)
        {
            Calls.Add(call);
        }

        public void Invoke()
        {
            InvokePersistent();
            foreach (UnityAction call in Calls.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            Calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (UnityAction<T0> call in Calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}
