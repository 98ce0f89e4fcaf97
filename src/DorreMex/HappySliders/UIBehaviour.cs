using UnityEngine;
using UnityEngine.UI;

using DorreMex.Framework.Audio;
using DorreMex.Framework.GUITools;
using DorreMex.Framework.Localization;
using DorreMex.Framework.PatternsAndStructures;

namespace DorreMex.HappySliders
{
	/// <summary>
	/// The in-game HUD and the game's screen changes, which all go through the screens' UIFlowController.
	/// </summary>
	public class UIBehaviour : SingletonMonoBehaviour<UIBehaviour>
	{
		#region Public fields
		[Header("Screens")]
		public UIFlowScreen m_GameScreen;
		public UIFlowScreen m_PauseScreen;
		public UIFlowScreen m_LastChanceScreen;
		public GameOverScreenBehaviour m_GameOverScreen;
		public AchievementScreenBehaviour m_AchievementScreen;
		public ShopBehaviour m_Shop;

		[Header("HUD")]
		public Text m_LevelText;
		public LocalizedText m_BestLevelText;
		public Slider m_Timer;
		public GameObject m_PauseButton;
		public GameObject m_SoundOffIcon;
		public GameObject m_Filter;
		#endregion

		#region Private fields
		private int m_BestLevel;
		#endregion

		#region MonoBehaviour overrides
		private void Start()
		{
			// Without a finished tutorial the landing screen is skipped and play starts at once.
			if (!PlayerProfile.GetInstance().TutorialDone)
			{
				ChangeScreen(m_GameScreen, true);
			}
		}
		#endregion

		#region Internal methods
		public void ShowPauseButton(bool show)
		{
			m_PauseButton.SetActive(show);
		}

		public void SetLevel(int level)
		{
			m_LevelText.text = level.ToString();
		}

		public void SetBestLevel(int level)
		{
			m_BestLevel = level;
			m_BestLevelText.SetVariable(GameLocalization.c_Level, level);
			m_BestLevelText.Localize();
		}

		/// <summary>
		/// Receives the fraction of the level time left; the bar shows again after StopTimer hid it.
		/// </summary>
		public void SetTimer(float progress01)
		{
			m_Timer.gameObject.SetActive(true);
			m_Timer.value = progress01;
		}

		public void StopTimer()
		{
			m_Timer.gameObject.SetActive(false);
		}

		/// <summary>
		/// Shows the setting and applies it to the sound: a muted player has a global volume of 0.
		/// </summary>
		public void SetSoundSettings(bool enabled)
		{
			m_SoundOffIcon.SetActive(!enabled);
			SoundManager.Instance.SetGlobalVolume(enabled ? 1 : 0);
		}

		public void ToggleSound()
		{
			bool enabled = !PlayerProfile.GetInstance().SoundEnabled;
			PlayerProfile.GetInstance().SetAndSaveSoundPreferences(enabled);
			SetSoundSettings(enabled);
			MusicManager.Instance.Refresh(-1);
		}

		public void Pause()
		{
			ChangeScreen(m_PauseScreen, true);
		}

		public void ShowLastChancePopup()
		{
			ChangeScreen(m_LastChanceScreen, false);
		}

		public void HideLastChancePopup()
		{
			ChangeScreen(m_GameScreen, false);
		}

		public void GoToGameOverScreen(bool newBestScore)
		{
			m_GameOverScreen.SetNewBestText(m_BestLevel);
			m_GameOverScreen.GetReady(newBestScore);
			ChangeScreen(m_GameOverScreen.GetFlowScreen(), true);
		}

		public void QueueAchievementScreen(CharacterData character, int level)
		{
			m_AchievementScreen.QueueReward(character, level);
		}

		/// <summary>
		/// Builds the shop's tiles, for the shop and for the screens that show characters over it.
		/// </summary>
		public void Force3DShop()
		{
			m_Shop.PreloadShop();
			m_Shop.CreateShop();
		}

		/// <summary>
		/// Back from the shop and the character screens: the shop's tiles are unloaded.
		/// </summary>
		public void ForceHome()
		{
			m_Shop.UnloadShop();
		}

		/// <summary>
		/// A blocking overlay while a native share sheet or a purchase is open.
		/// </summary>
		public void ShowFilter()
		{
			m_Filter.SetActive(true);
		}

		public void HideFilter()
		{
			m_Filter.SetActive(false);
		}
		#endregion

		#region Private methods
		private void ChangeScreen(UIFlowScreen screen, bool insertInHistory)
		{
			screen.GetController().ChangeScreen(screen, insertInHistory);
		}
		#endregion
	}
}
