/*
 * Relays calls to the gacha screen and its effects. Burst asks the screen to show the reward.
 * Flash and MirrorFlash fire the flash effect, and Shake shakes for the given duration with a
 * second argument of 10. Crackle restarts the particles by turning their object off and on.
 */
using DorreMex.Framework.GUITools;
using UnityEngine;

namespace DorreMex.HappySliders
{
	public class GachaAnimatorMessenger : MonoBehaviour
	{
		public GachaScreenBehaviour				m_Screen;
		public FlashEffect						m_FlashEffect;
		public UIShake							m_ShakeEffect;
		public ParticleSystem					m_CrackleSystem;

		private void OnEnable()
		{
			m_CrackleSystem.gameObject.SetActive(false);
		}

		public void Burst()
		{
			m_Screen.ShowReward();
		}

		public void Flash()
		{
			m_FlashEffect.Flash(1);
		}

		public void MirrorFlash()
		{
			m_FlashEffect.WaitMirrorFlash(2.5f);
		}

		public void Shake(float duration)
		{
			m_ShakeEffect.Shake(duration, 10);
		}

		public void Crackle()
		{
			m_CrackleSystem.gameObject.SetActive(false);
			m_CrackleSystem.gameObject.SetActive(true);
		}
	}
}
