/*
 * Coin pickup: Collect credits the player and plays the "Collect" animation, and EndCollect
 * destroys the coin afterwards.
 */
using UnityEngine;

namespace DorreMex.HappySliders
{
    public class Coin : MonoBehaviour
    {
        /// <summary>
        /// The trigger hash is computed once for all coins.
        /// </summary>
        static readonly int c_CollectAnimatorTriggerHashID = Animator.StringToHash("Collect");

        Animator m_Animator;

        private void Awake()
        {
            m_Animator = GetComponent<Animator>();
        }

        public void Collect()
        {
            ApplicationController.Instance.CoinCollected(transform.position);
            m_Animator.SetTrigger(c_CollectAnimatorTriggerHashID);
        }

        public void EndCollect()
        {
            Destroy(transform.gameObject);
        }
    }
}
