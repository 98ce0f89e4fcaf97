/*
 * Shows character-unlock rewards one at a time on a flow screen, with a gacha animation.
 * QueueReward adds a reward. It opens the screen and shows the reward at once only when the queue
 * was empty and no sequence is running. Each NextReward call then dequeues the next reward, fills
 * the face and level text, and replays the animator. Once the queue is empty, NextReward resets
 * the animator, goes back to the previous screen, forces the home view and resumes all activities.
 */
using System.Collections;
using System.Collections.Generic;
using DorreMex.Framework.GUITools;
using DorreMex.Framework.Localization;
using DorreMex.Framework.PatternsAndStructures;
using UnityEngine;
using UnityEngine.UI;

namespace DorreMex.HappySliders
{
	public class AchievementScreenBehaviour : SingletonMonoBehaviour<AchievementScreenBehaviour>
	{
		public Image m_CharacterFace;

		public LocalizedText m_LevelReachedText;

		public Animator m_GachaAnimator;

		private UIFlowScreen m_FlowScreen;

		private struct RewardStruct
		{
			public CharacterData Character;
			public int AchievementLevel;

			public RewardStruct(CharacterData character, int achievementLevel)
			{
				Character = character;
				AchievementLevel = achievementLevel;
			}
		}

		/// <summary>
		/// Holds rewards still waiting; the reward on screen has already been dequeued, so a count
		/// of zero means nothing follows it.
		/// </summary>
		private Queue<RewardStruct> m_RewardQueue;

		/// <summary>
		/// Set when QueueReward opens the screen and cleared when NextReward finds the queue empty;
		/// while it is set, new rewards wait instead of reopening the screen.
		/// </summary>
		private bool m_Triggered;

		private static readonly int c_AnimatorResetHash = Animator.StringToHash("Reset");
		private static readonly int c_AnimatorRetryHash = Animator.StringToHash("Retry");
		private static readonly int c_AnimatorIsGachaHash = Animator.StringToHash("IsGacha");

		private void Awake()
		{
			m_FlowScreen = GetComponent<UIFlowScreen>();
			m_RewardQueue = new Queue<RewardStruct>();
			m_Triggered = false;
		}

		/// <summary>
		/// Loads the character only long enough to read its name and Happy sprite, then unloads it;
		/// the level must be set on the text before Localize so the new value shows.
		/// </summary>
		public void SetCharacterAndLevel(CharacterData character, int levelReached)
		{
			character.Load(null, false);
			GachaScreenBehaviour.LastUnlockedCharacterName = character.Name;
			m_CharacterFace.sprite = character.GetCharacterSprite("Happy");
			m_LevelReachedText.SetVariable(GameLocalization.c_Level, levelReached);
			m_LevelReachedText.Localize();
			character.Unload(null);
		}

		public void NextReward()
		{
			if (m_RewardQueue.Count > 0)
			{
				RewardStruct reward = m_RewardQueue.Dequeue();
				SetCharacterAndLevel(reward.Character, reward.AchievementLevel);
				// Replays the reveal for this reward through the Retry trigger, with IsGacha
				// cleared.
				m_GachaAnimator.SetTrigger(c_AnimatorRetryHash);
				m_GachaAnimator.SetBool(c_AnimatorIsGachaHash, false);
			}
			else
			{
				// Reset gacha
				m_GachaAnimator.SetTrigger(c_AnimatorResetHash);
				// Update(0) evaluates the animator without advancing time, so the Reset trigger
				// takes effect now rather than on a later frame.
				m_GachaAnimator.Update(0);

				// Cleared here so the next QueueReward opens the screen again.
				m_Triggered = false;
				var flowController = m_FlowScreen.GetController();
				flowController.ChangeScreen(flowController.PopLastScreenInHistory(), false);
				UIBehaviour.Instance.ForceHome();
				ApplicationController.Instance.TriggerResumeAllActivities();
			}
		}

		public void QueueReward(CharacterData character, int achievementLevel)
		{
			m_RewardQueue.Enqueue(new RewardStruct(character, achievementLevel));
			// Example: the first reward makes Count 1 and is dequeued at once by NextReward. A
			// second reward queued while it is shown also makes Count 1, but m_Triggered stops it
			// from reopening the screen, so it waits for the next NextReward.
			if (m_RewardQueue.Count == 1 && !m_Triggered)
			{
				m_Triggered = true;
				m_FlowScreen.GetController().ChangeScreen(m_FlowScreen, true);
				UIBehaviour.Instance.Force3DShop();
				NextReward();
			}
		}

		private IEnumerator ResumeAllActivities()
		{
			yield return new WaitForEndOfFrame();
		}
	}
}
