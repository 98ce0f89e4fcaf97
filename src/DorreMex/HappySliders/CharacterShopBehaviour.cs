/*
 * Sets how one shop character looks. Lock and Unlock swap the character image's material, taken
 * from ShopBehaviour, and hide or show its shadow. Select and Unselect show or hide a glow, and
 * Select can also fire the Bump animation trigger.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorreMex.HappySliders
{
	public class CharacterShopBehaviour : MonoBehaviour
	{
		public GameObject m_Character;
		public GameObject m_Shadow;
		public GameObject m_Glow;

		private Animator m_Animator;

		private static readonly int c_AnimatorBumpHashId = Animator.StringToHash("Bump");

		private void Awake()
		{
			m_Animator = GetComponent<Animator>();
		}
		public void Lock()
		{
			m_Character.GetComponent<Image>().material = ShopBehaviour.GetCharacterMaterial(true);
			m_Shadow.SetActive(false);
		}

		public void Unlock()
		{
			m_Character.GetComponent<Image>().material = ShopBehaviour.GetCharacterMaterial(false);
			m_Shadow.SetActive(true);
		}

		public void Select(bool triggerAnimation)
		{
			m_Glow.SetActive(true);
			if (triggerAnimation)
			{
				m_Animator.SetTrigger(c_AnimatorBumpHashId);
			}
		}

		public void Unselect()
		{
			m_Glow.SetActive(false);
		}

	}

}
