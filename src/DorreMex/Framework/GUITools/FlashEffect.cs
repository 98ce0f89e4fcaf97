using DorreMex.Framework.PatternsAndStructures;
using UnityEngine;

namespace DorreMex.Framework.GUITools
{
    /// <summary>
    /// Controls the flash screen effect.
    /// </summary>
    public class FlashEffect : SingletonMonoBehaviour<FlashEffect>
    {
        /// <summary>
        /// Hashed once; these names must match the parameters of the Animator on this object.
        /// </summary>
        private static readonly int c_FlashTriggerHashID = Animator.StringToHash("Flash");
        private static readonly int c_MirrorFlashTriggerHashID = Animator.StringToHash("MirrorFlash");
        private static readonly int c_FlashSpeedHashID = Animator.StringToHash("Speed");
        private static readonly int c_ResetHashID = Animator.StringToHash("Reset");

        private Animator m_Animator;

        private void Awake()
        {
            // Needs an Animator on this same object.
            m_Animator = GetComponent<Animator>();
        }

        /// <summary>
        /// Starts the flash screen transition effect.
        /// </summary>
        public void Flash(float speedFactor = 1f)
        {
            // The last sibling draws over the other UI under the same parent.
            transform.SetAsLastSibling();
            m_Animator.SetFloat(c_FlashSpeedHashID, speedFactor);
            m_Animator.SetTrigger(c_FlashTriggerHashID);
            m_Animator.SetBool(c_ResetHashID, true);
        }

        /// <summary>
        /// Starts the mirror flash transition effect after a short delay.
        /// </summary>
        public void QuickMirrorFlash(float speedFactor = 1f)
        {
            transform.SetAsLastSibling();
            m_Animator.SetFloat(c_FlashSpeedHashID, speedFactor);
            m_Animator.SetTrigger(c_MirrorFlashTriggerHashID);
            m_Animator.SetBool(c_ResetHashID, true);
        }

        /// <summary>
        /// Starts the mirror flash transition effect  as soon as it comes back (useful for loading bar effects).
        /// </summary>
        public void WaitMirrorFlash(float speedFactor = 1f)
        {
            transform.SetAsLastSibling();
            m_Animator.SetFloat(c_FlashSpeedHashID, speedFactor);
            m_Animator.SetTrigger(c_MirrorFlashTriggerHashID);
            // Reset is the only difference from QuickMirrorFlash; it stays false until ResetFlash
            // or another flash call sets it true.
            m_Animator.SetBool(c_ResetHashID, false);
        }

        /// <summary>
        /// Cancels a WaitMirrorFlash.
        /// </summary>
        public void ResetFlash()
        {
            m_Animator.SetBool(c_ResetHashID, true);
        }
    }
}
