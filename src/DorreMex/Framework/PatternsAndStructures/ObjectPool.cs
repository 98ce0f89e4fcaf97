using System.Collections.Generic;
using UnityEngine;

namespace DorreMex.Framework.PatternsAndStructures
{
    /// <summary>
    /// Reuses instances of one prefab, created under this transform: PoolTake activates a returned instance
    /// or a new one, PoolReturn deactivates it for later.
    /// </summary>
    public class ObjectPool : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_Prefab;

        private readonly Stack<GameObject> m_Available = new Stack<GameObject>();

        public GameObject PoolTake()
        {
            GameObject instance = null;
            while (instance == null && m_Available.Count > 0)
            {
                instance = m_Available.Pop();
            }
            if (instance == null)
            {
                instance = Instantiate(m_Prefab, transform);
            }
            instance.SetActive(true);
            return instance;
        }

        public void PoolReturn(GameObject instance)
        {
            instance.SetActive(false);
            m_Available.Push(instance);
        }
    }
}
