/*
 * Shows one reminder banner on the game over screen, chosen from the inspector-filled
 * m_ReminderList. Awake splits the list by priority. ShootReminder takes the first triggerable
 * ordered entry in list order, or else a random triggerable unordered one, and SetLayout fills the
 * text, icon and button. Tapping runs Action, which can loop back to a new reminder, and Update
 * keeps a gift countdown live and swaps it for the gift-ready entry once the gift is ready.
 */
using System.Collections.Generic;
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using DorreMex.Framework.PatternsAndStructures;
using DorreMex.Framework.Localization;
using DorreMex.Framework.Audio;

using Random = UnityEngine.Random;

namespace DorreMex.HappySliders
{
	/// <summary>
	/// This component is attached to the game over screen.
	/// </summary>
	public class Reminder : MonoBehaviour
	{
		#region Private static fields
		private static readonly int c_EntryAnimatorHashID = Animator.StringToHash("Entry");
		#endregion
		
		#region Internal enums
		public enum PriorityType
		{
			Ordered,
			Unordered
		}

		public enum ReminderType
		{
			GiftAvailable,
			GiftDelay,
			RewardedAd,
			RateGame,
			GachaNotEnoughCoin,
			GachaOpen
		}
		#endregion
		
		#region Public fields
		[HideInInspector]
		public List<ReminderDescription> m_ReminderList;
		
		public GameObject m_Content;
		
		public LocalizedText m_Text;
		public RectTransform m_ImageContainer;
		public Image m_ImageIcon;
		#endregion

		#region Private fields
		private Button m_Button;

		private List<ReminderDescription> m_OrderedReminders;
		private List<ReminderDescription> m_UnorderedReminders;
		
		private ReminderDescription m_CurrentDescription;
		
		private Animator m_Animator;

		private Dictionary<string, string> m_TextVariables;
		#endregion

		#region Public methods & Monobehaviour overrides
		private void Awake()
		{
			m_Animator = GetComponent<Animator>();
			m_Button = m_Content.GetComponent<Button>();
			
			m_UnorderedReminders = new List<ReminderDescription>();
			m_OrderedReminders = new List<ReminderDescription>();
			
			// Order within each list follows m_ReminderList, which is what ranks ordered entries
			// by their position.
			for (int i = 0; i < m_ReminderList.Count; ++i)
			{
				if (m_ReminderList[i].m_Priority == PriorityType.Unordered)
				{
					m_UnorderedReminders.Add(m_ReminderList[i]);
				}
				else
				{
					m_OrderedReminders.Add(m_ReminderList[i]);
				}
			}
			
			m_TextVariables = new Dictionary<string, string>
			{
				{GameLocalization.c_Time, GetTimeLeft()},
				{GameLocalization.c_GachaCoin,GetCoinRemaining()}
			};
		}

		private void OnEnable()
		{
			// When the screen is shown again, a reminder whose condition no longer holds, such as
			// a countdown after the gift became ready, is replaced.
			if (m_CurrentDescription != null && !CanTrigger(m_CurrentDescription))
			{
				ShootReminder();
			}
		}

		public void ShootReminder()
		{		
			m_Content.SetActive(true);
			
			// The first ordered match wins outright; unordered entries are only drawn when no
			// ordered one matches.
			for (int i = 0; i < m_OrderedReminders.Count; ++i)
			{
				ReminderDescription description = m_OrderedReminders[i];
				
				if (CanTrigger(description))
				{
					SetLayout(description, true);
					return;
				}
			}
			
			List<ReminderDescription> triggerableList = new List<ReminderDescription>();
			
			for (int i = 0; i < m_UnorderedReminders.Count; ++i)
			{
				ReminderDescription description = m_UnorderedReminders[i];
				
				if (CanTrigger(description))
				{
					triggerableList.Add(description);
				}
			}
			
			// Random.Range with int bounds excludes the upper bound, so each triggerable entry is
			// equally likely.
			ReminderDescription newDescription = triggerableList[Random.Range(0, triggerableList.Count)];

			SetLayout(newDescription, true);
		}
		
		public void Action()
		{					
			if (m_CurrentDescription.m_SoundToPlay != null)
			{			
				SoundManager.Instance.PlayOneShotFX(m_CurrentDescription.m_SoundToPlay);
			}
			
			m_CurrentDescription.m_Action.Invoke();
			
			m_Content.SetActive(false);
			
			// StartCoroutine can't run on an inactive object, and only entries flagged
			// m_KeepShooting bring a new reminder back after the content is hidden.
			if (isActiveAndEnabled && m_CurrentDescription.m_KeepShooting)
			{
				StartCoroutine(ShootCoroutine());
			}
		}

		/// <summary>
		/// Half a second after a tap, replays the Entry animation, waits for the end of the frame,
		/// then shows the banner and picks a fresh reminder against the current conditions.
		/// </summary>
		private IEnumerator ShootCoroutine()
		{			
			yield return new WaitForSeconds(0.5f);

			m_Animator.SetTrigger(c_EntryAnimatorHashID);
			
			yield return new WaitForEndOfFrame();
			
			m_Content.SetActive(true);
			
			ShootReminder();
		}

		private void SetLayout(ReminderDescription description, bool triggerShowEvent)
		{		
			// Variables are set before Localize so the placeholders get current values.
			UpdateVariables();
			
			m_Text.m_TextID = description.m_Text;
			m_Text.Localize();
			
			Vector2 containerSize = ((RectTransform) transform).rect.size;
			Vector2 textSize = m_Text.rectTransform.rect.size;
			Vector2 imageSize = m_ImageContainer.rect.size;
			
			if (description.m_Sprite != null)
			{
				m_ImageContainer.gameObject.SetActive(true);

				m_ImageIcon.sprite = description.m_Sprite;
				
				// The text fills the width left by the icon plus a 15-unit gap: a 600-wide
				// container with a 100-wide icon gives 485.
				m_Text.rectTransform.sizeDelta = new Vector2(containerSize.x - imageSize.x - 15, containerSize.y);
				
				m_Button.interactable = true;
			}
			else
			{
				// Without an icon the banner can't be tapped.
				m_Button.interactable = false;
				
				m_ImageContainer.gameObject.SetActive(false);
				
				m_Text.rectTransform.sizeDelta = new Vector2(containerSize.x, containerSize.y);
			}
			
			// Update passes false, so swapping a countdown for the gift-ready entry doesn't fire
			// that entry's show event.
			if (triggerShowEvent)
			{
				description.m_ShowAction.Invoke();
			}
			
			m_CurrentDescription = description;
		}
		
		/// <summary>
		/// Returns the first entry of that type in the full list, or null when none is configured.
		/// </summary>
		private ReminderDescription GetDescription(ReminderType type)
		{
			for (int i = 0; i < m_ReminderList.Count; ++i)
			{
				if (m_ReminderList[i].m_ReminderType == type)
				{
					return m_ReminderList[i];
				}
			}
			
			return null;
		}
		 
		private void UpdateVariables()
		{
			m_Text.SetVariable(GameLocalization.c_Time, GetTimeLeft());
			m_Text.SetVariable(GameLocalization.c_GachaCoin, GetCoinRemaining());
		}
		
		private void Update()
		{
			if (m_CurrentDescription == null) return;
			
			switch (m_CurrentDescription.m_ReminderType)
			{
				// A countdown is relocalized every frame so its time stays current. Once the gift
				// is ready, it becomes the GiftAvailable layout, which ends this branch.
				case ReminderType.GiftDelay:
				{
					if (GiftManager.Instance.NextGiftReady())
					{
						SetLayout(GetDescription(ReminderType.GiftAvailable), false);
					}
					else
					{
						UpdateVariables();
						m_Text.Localize();
					}
				}
					break;
				default:
					break;
			}
		}

		private string GetTimeLeft()
		{
			int seconds = GiftManager.Instance.SecondsBeforeNextGift();
			// Example: 3725 seconds gives 1 hour and 2 minutes, shown as "1H 2M"; 150 gives "2M";
			// 45 gives "45S".
			int hours = seconds / 3600;
			int minutes = (seconds - hours * 3600) / 60;

			if (hours > 0)
			{
				return hours + "H " + minutes + "M";
			}
			else
			{
				if(minutes < 1)
				{
					return seconds + "S";
				}
				
				return minutes + "M";
			}
		}
		
		private string GetCoinRemaining()
		{
			// The coins still missing for one gacha draw, computed as the price minus the soft
			// currency.
			return (GachaScreenBehaviour.c_GachaPrice - PlayerProfile.GetInstance().SoftCurrency).ToString();
		}
		#endregion

		#region Private methods
		private bool CanTrigger(ReminderDescription desc)
		{
			// GiftAvailable and GiftDelay are complements, as are GachaOpen and GachaNotEnoughCoin
			// while a gacha character is still locked. Any other type, such as RewardedAd, can
			// always trigger.
			switch (desc.m_ReminderType)
			{
				case ReminderType.GiftAvailable:
					return GiftManager.Instance.NextGiftReady();

				case ReminderType.GiftDelay:
					return !GiftManager.Instance.NextGiftReady();

				case ReminderType.RateGame:
					return PlayerProfile.GetInstance().ShouldAskToRate;

				case ReminderType.GachaOpen:
					return ShopBehaviour.Instance.HasCharactersToUnlock() &&
							PlayerProfile.GetInstance().HasEnoughCurrency(GachaScreenBehaviour.c_GachaPrice);
				
				case ReminderType.GachaNotEnoughCoin:

					return ShopBehaviour.Instance.HasCharactersToUnlock() &&
							!PlayerProfile.GetInstance().HasEnoughCurrency(GachaScreenBehaviour.c_GachaPrice);
				default:
					return true;
			}
		}
		#endregion
		
		#region nested types
		[Serializable]
		public class ReminderDescription
		{
			public ReminderType m_ReminderType;
			
			public PriorityType m_Priority;
			public Sprite m_Sprite;
			
			public string m_Text;
			
			public UnityEvent m_ShowAction;
			public UnityEvent m_Action;
			
			public AudioClip m_SoundToPlay;
			
			/// <summary>
			/// When set, a tap brings up another reminder after Action instead of leaving the
			/// banner hidden.
			/// </summary>
			public bool m_KeepShooting;
		}
		#endregion		
	}
}
