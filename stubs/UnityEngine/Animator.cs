// Stand-in for Unity's Animator and animation types (engine core), written from their callers in src/. No state machine runs.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }

    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
        public float defaultFloat;
        public int defaultInt;
        public bool defaultBool;
        internal object m_Value;

        internal int nameHash => Animator.StringToHash(name);
    }

    public struct AnimatorStateInfo
    {
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public sealed class AnimationEvent
    {
        public string stringParameter = "";
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
    }

    /// <summary>Records its parameters in the order they are first set; a trigger stays set until reset.</summary>
    public sealed class Animator : Behaviour
    {
        private static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();
        private readonly List<AnimatorControllerParameter> m_Parameters = new List<AnimatorControllerParameter>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public int parameterCount => m_Parameters.Count;

        public static int StringToHash(string name)
        {
            int hash = unchecked((int)2166136261);
            foreach (char c in name)
            {
                hash = unchecked((hash ^ c) * 16777619);
            }
            s_Names[hash] = name;
            return hash;
        }

        public AnimatorControllerParameter GetParameter(int index) => m_Parameters[index];

        private void Set(int hash, AnimatorControllerParameterType type, object value)
        {
            AnimatorControllerParameter p = m_Parameters.Find(x => x.nameHash == hash);
            // An unknown name adds a parameter here; Unity's Animator has only its controller's
            // parameters and logs a warning for any other.
            if (p == null)
            {
                p = new AnimatorControllerParameter { name = s_Names.TryGetValue(hash, out string n) ? n : hash.ToString(), type = type };
                m_Parameters.Add(p);
            }
            p.m_Value = value;
        }

        private T Get<T>(int hash)
        {
            AnimatorControllerParameter p = m_Parameters.Find(x => x.nameHash == hash);
            return p != null && p.m_Value is T v ? v : default(T);
        }

        public void SetTrigger(string name) => Set(StringToHash(name), AnimatorControllerParameterType.Trigger, true);
        public void SetTrigger(int id) => Set(id, AnimatorControllerParameterType.Trigger, true);
        public void ResetTrigger(string name) => Set(StringToHash(name), AnimatorControllerParameterType.Trigger, false);
        public void SetBool(string name, bool value) => Set(StringToHash(name), AnimatorControllerParameterType.Bool, value);
        public void SetBool(int id, bool value) => Set(id, AnimatorControllerParameterType.Bool, value);
        public void SetFloat(string name, float value) => Set(StringToHash(name), AnimatorControllerParameterType.Float, value);
        public void SetFloat(int id, float value) => Set(id, AnimatorControllerParameterType.Float, value);
        public void SetInteger(string name, int value) => Set(StringToHash(name), AnimatorControllerParameterType.Int, value);

        /// <summary>Also reads a trigger (true while set).</summary>
        public bool GetBool(string name) => Get<bool>(StringToHash(name));

        /// <summary>
        /// Does nothing here; Unity's steps the state machine by deltaTime, and that stepping is
        /// where a transition uses up a set trigger.
        /// </summary>
        public void Update(float deltaTime)
        {
        }
    }
}
