using UnityEngine;

namespace DorreMex.Framework.PatternsAndStructures
{
    /// <summary>
    /// Gives access to the live component of type T. Declares no Awake: subclasses keep their own, and the
    /// instance is found lazily on first use (a subclass of T found as T counts).
    /// </summary>
    public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
    {
        private static T s_Instance;

        public static T Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = FindObjectOfType<T>();
                }
                return s_Instance;
            }
        }

        public static bool IsCreated()
        {
            return Instance != null;
        }
    }
}
