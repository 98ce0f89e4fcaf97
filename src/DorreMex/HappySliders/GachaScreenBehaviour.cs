/*
 * Runs the gacha screen. It takes currency, draws a weighted random gacha character the player
 * hasn't bought, shows its face, and unlocks it if it is still locked. GachaTime switches to the
 * screen and arms m_ShouldPay, so the first NextStep pays once; Retry pays again directly while
 * the player can afford it. PayAndReward fills m_CharacterName and m_AlreadyUnlockedCharacter,
 * which ShowReward and EquipWonCharacter then read, so those two only make sense after a paid
 * draw.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;

using DorreMex.Framework.GUITools;
using DorreMex.Framework.PatternsAndStructures;
using DorreMex.Framework.Analytics;
using DorreMex.Framework.Localization;

namespace DorreMex.HappySliders
{
	public class GachaScreenBehaviour : SingletonMonoBehaviour<GachaScreenBehaviour> 
	{
		#region Static fields
		private static readonly int c_AnimatorCrackleHash = Animator.StringToHash("Crackle");
		private static readonly int c_AnimatorRetryHash = Animator.StringToHash("Retry");
		private static readonly int c_AnimatorIsGachaHash = Animator.StringToHash("IsGacha");
		public const int c_GachaPrice = 200;
		/// <summary>
		/// A still-locked character gets this weight against 1 for an already unlocked one, so each
		/// locked entry is twice as likely to be drawn.
		/// </summary>
		private const float c_LockedCharacterProbabilityWeight = 2f;
		
		public static bool CanAffordGacha { get { return PlayerProfile.GetInstance().HasEnoughCurrency(c_GachaPrice); } }
		
		/// <summary>
		/// Static, so it keeps the last winner across screens. It is set on every paid draw, even
		/// when the winner was already unlocked.
		/// </summary>
		public static string LastUnlockedCharacterName = "unknown";
		#endregion

		#region Public fields
		public Image m_CharacterFace;
		public CanvasGroup m_RetryButton;
		public Animator m_GachaAnimator;
		public LocalizedText m_NewCharacterUnlockedText;		
		#endregion

		#region Private fields
		private bool m_AlreadyUnlockedCharacter;
		private UIFlowScreen m_FlowScreen;
		private string m_CharacterName;
		
		private bool m_ShouldPay;
		#endregion 
  
		#region MonoBehaviour overrides 
		private void Awake()
		{
			m_FlowScreen = GetComponent<UIFlowScreen>();
		}
		#endregion

		#region Unity components
		public void GachaTime()
		{
			m_GachaAnimator.SetBool(c_AnimatorIsGachaHash, true);
			// Makes the next NextStep charge once; NextStep clears it so later steps of the same
			// animation don't pay again.
			m_ShouldPay = true;
			m_FlowScreen.GetController().ChangeScreen(m_FlowScreen, false);
			
			UIBehaviour.Instance.Force3DShop();
		}
		
		public void Retry()
		{
			// Unlike NextStep, this pays on every call with no flag, as long as the price is
			// affordable.
			if (CanAffordGacha)
			{
				PayAndReward();
				m_GachaAnimator.SetTrigger(c_AnimatorRetryHash);
			}
		}
		
		public void NextStep()
		{			
			if(m_ShouldPay && CanAffordGacha )
			{
				PayAndReward();
				m_ShouldPay = false;
			}
			m_GachaAnimator.SetTrigger(c_AnimatorCrackleHash);
		}
		
		public void ShowReward()
		{
			// Reads the flag PayAndReward set before unlocking, so a fresh unlock shows the
			// new-character text and an already unlocked winner shows the try-again text.
			if (!m_AlreadyUnlockedCharacter) {
				m_NewCharacterUnlockedText.m_TextID = "text_UI_NewCharacter";
			}
			else
			{
				m_NewCharacterUnlockedText.m_TextID = "text_UI_TryAgain";
			}
			
			m_NewCharacterUnlockedText.Localize();
		}
		
		public void EquipWonCharacter()
		{			
			PlayerProfile.GetInstance().SetCurrentCharacter(m_CharacterName);
			ApplicationController.Instance.CreateAndSetCharacter(m_CharacterName);
			// Stands on the level's start, hidden as a character chosen in the shop is.
			ApplicationController.Instance.ResetCharacter();
			ApplicationController.Instance.HideCharacter();
		}
		#endregion

		#region Private methods

		private void PayAndReward()
		{
			ShopBehaviour shop = ShopBehaviour.Instance;
			PlayerProfile profile = PlayerProfile.GetInstance();
			List<CharacterData> allGachaCharacters = shop.GetAllGachaCharacters();
			
			// Walks backwards so RemoveAt doesn't shift entries not yet visited; bought characters
			// can never be drawn. The list is a fresh copy from the shop, so removing from it is
			// local.
			for (int i = allGachaCharacters.Count - 1; i >= 0; i--)
			{
				if (profile.HasBoughtCharacter(allGachaCharacters[i].Name))
				{
					allGachaCharacters.RemoveAt(i);
				}
			}
			
			List<float> probabilities = new List<float>(allGachaCharacters.Count);
			
			float weightSum = 0;
			
			for (int i = 0; i < allGachaCharacters.Count; i++)
			{
				float weight = profile.HasUnlockedCharacter(allGachaCharacters[i].Name) ? 1 : c_LockedCharacterProbabilityWeight;
				
				probabilities.Add(weight);
				weightSum += weight;
			}
			
			CharacterData winningCharacter = null;
			// Example: weights 1, 2, 2 (sum 5) and a pick of 2.5 give running totals 1 then 3, so
			// the second character wins. The <= check lets a pick equal to the sum land on the
			// last entry.
			float pickedValue = UnityEngine.Random.Range(0f, weightSum);
			float counter = 0f;
			
			for (int i = 0; i < allGachaCharacters.Count; i++)
			{
				counter += probabilities[i];
				if (pickedValue <= counter)
				{
					winningCharacter = allGachaCharacters[i];
					break;
				}
			}
			
			// If every gacha character is bought the list is empty: no winner, and nothing is paid.
			if (winningCharacter == null)
			{
				return;
			}
			// Loads the character only long enough to copy its face sprite into the UI, then
			// unloads it.
			winningCharacter.Load(null, false);
			m_CharacterFace.sprite = winningCharacter.GetCharacterSprite("Face");
			winningCharacter.Unload(null);
			
			m_CharacterName = winningCharacter.Name;
			LastUnlockedCharacterName = m_CharacterName;
			// Taken before UnlockCharacter below; read afterwards, it would be true for every
			// winner.
			m_AlreadyUnlockedCharacter = profile.HasUnlockedCharacter(m_CharacterName);
			
			profile.SpendCurrency(c_GachaPrice);
			
			if(!m_AlreadyUnlockedCharacter) 
			{ 
				shop.UnlockCharacter(winningCharacter.Name, false);
			}

			// Re-evaluated after spending. For example, 350 coins before paying leaves 150, below
			// the 200 price, so the button dims to 0.4 and is disabled.
			m_RetryButton.alpha = CanAffordGacha ? 1 : 0.4f; 
			m_RetryButton.GetComponent<Button>().interactable = CanAffordGacha;
			
			Analytics.LogGacha(!m_AlreadyUnlockedCharacter);
		}
		#endregion
	}
}
