/*
 * Drives the game over screen's reveal. GetReady hides the bottom UI and new-best badge, fires the
 * reminder, and starts a coroutine. The coroutine shows the bottom UI after a delay and, a second
 * later, the badge with its jingle if a new best was reached. When game completion was
 * interrupted, the reveal waits until the controller allows activities to resume.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using DorreMex.Framework.GUITools;
using DorreMex.Framework.PatternsAndStructures;
using DorreMex.Framework.Localization;
using DorreMex.Framework.Audio;

namespace DorreMex.HappySliders
{
	/// <summary>
	/// This component is attached to the game over flow screen.
	/// </summary>
	public class GameOverScreenBehaviour : MonoBehaviour
	{
		#region Public fields
		public LocalizedText m_BestText;
		public Reminder m_Reminder;
		
		public GameObject m_NewBestObject;
		
		public AudioClip m_BestJingle;	
		
		public GameObject m_BottomUI;
		#endregion

		#region Private fields
		private UIFlowScreen m_FlowScreen;
		
		private bool m_ShowNewBest;
		#endregion
		
		#region MonoBehaviour overrides
		private void Awake()
		{
			m_FlowScreen = GetComponent<UIFlowScreen>();
		}
		#endregion

		#region Internal methods
		public UIFlowScreen GetFlowScreen()
		{
			return m_FlowScreen;
		}
		
		public void SetNewBestText(int value)
		{
			m_BestText.SetVariable(GameLocalization.c_Level, value);
			m_BestText.Localize();
		}
		
		public void GetReady(bool newBest)
		{
			m_BottomUI.SetActive(false);
			m_NewBestObject.SetActive(false);
			m_ShowNewBest = newBest;
			
			m_Reminder.ShootReminder();
			
			// Runs on the controller, so the reveal keeps going even if this screen's object is
			// deactivated in the meantime.
			ApplicationController.Instance.StartCoroutine(ShowBottomUI());
		}
		
		public IEnumerator ShowBottomUI()
		{			
			yield return new WaitForSeconds(1.5f);
			
			ApplicationController controller = ApplicationController.Instance;
			
			if (controller.GameCompletionInterrupted())
			{
				while(!controller.CanResumeAllActivities) yield return null;
				// Consumes the resume signal so it is used only once.
				controller.ConsumeResumeAllActivities();
			}
			
			m_BottomUI.SetActive(true);
			
			yield return new WaitForSeconds(1);
			
			m_NewBestObject.SetActive(m_ShowNewBest);
			if (m_ShowNewBest)
			{
				SoundManager.Instance.PlayOneShotFX(m_BestJingle);		
			}
		}
		#endregion
	}
}
