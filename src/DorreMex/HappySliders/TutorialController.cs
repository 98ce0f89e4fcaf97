/*
 * Runs a scripted tutorial for levels 0, 1 and 2 by forbidding and allowing the character's
 * control directions step by step. SetupTutorial sets the level and has to come before
 * StartTutorial. StartTutorial shows the path renderer, takes the controls, resets the step and
 * applies step 0. Each later NextStep call applies that level's next step, and the last step
 * allows all directions again. For steps past the last, or levels other than 0 to 2, NextStep only
 * advances the counter.
 */
using DorreMex.Framework.PatternsAndStructures;
using UnityEngine;

namespace DorreMex.HappySliders
{
	public class TutorialController : MonoBehaviour
	{
		public Canvas	m_TutorialCanvas;
		public Animator m_TutorialAnimator;

		private Controls m_Controls;
		private int m_Step;

		private int m_Level;

		public void StartTutorial()
		{
			SingletonMonoBehaviour<ApplicationController>.Instance.m_PathRenderer.gameObject.SetActive(true);
			// GetComponent needs the ApplicationController on this same GameObject, unlike the
			// singleton lookup on the line above.
			m_Controls = GetComponent<ApplicationController>().Character.GetControls();
			m_Step = 0;
			// Manually call the dialogs
			NextStep();
		}

		public void SetupTutorial(int level)
		{
			m_Level = level;
		}

		public void NextStep()
		{
			switch (m_Level)
			{
				case 0:
					switch (m_Step)
					{
						case 0:
							m_TutorialCanvas.gameObject.SetActive(true);
							m_Controls.ForbidDirection(Controls.Direction.Left);
							m_Controls.ForbidDirection(Controls.Direction.Up);
							m_Controls.ForbidDirection(Controls.Direction.Down);
							break;
						case 1:
							m_Controls.AllowDirection(Controls.Direction.Up);
							m_Controls.ForbidDirection(Controls.Direction.Right);
							m_TutorialAnimator.SetTrigger("NextStep");
							break;
						case 2:
							m_Controls.AllowAllDirections();
							m_TutorialCanvas.gameObject.SetActive(false);
							break;
					}
					break;
				case 1:
					switch (m_Step)
					{
						case 0:
							m_Controls.ForbidDirection(Controls.Direction.Right);
							m_Controls.ForbidDirection(Controls.Direction.Up);
							m_Controls.ForbidDirection(Controls.Direction.Down);
							break;
						case 1:
							m_Controls.AllowDirection(Controls.Direction.Up);
							m_Controls.ForbidDirection(Controls.Direction.Left);
							m_TutorialAnimator.SetTrigger("NextStep");
							break;
						case 2:
							m_Controls.AllowAllDirections();
							break;
					}
					break;
				// Level 2 has four steps and hides the path renderer at its end; the steps of
				// levels 0 and 1 don't change it.
				case 2:
					switch (m_Step)
					{
						case 0:
							m_Controls.ForbidDirection(Controls.Direction.Left);
							m_Controls.ForbidDirection(Controls.Direction.Up);
							m_Controls.ForbidDirection(Controls.Direction.Down);
							break;
						case 1:
							m_Controls.AllowDirection(Controls.Direction.Down);
							m_Controls.ForbidDirection(Controls.Direction.Right);
							break;
						case 2:
							m_Controls.AllowDirection(Controls.Direction.Left);
							m_Controls.ForbidDirection(Controls.Direction.Down);
							break;
						case 3:
							m_Controls.AllowAllDirections();
							SingletonMonoBehaviour<ApplicationController>.Instance.m_PathRenderer.gameObject.SetActive(false);
							break;
					}
					break;
			}
			// The counter advances on every call, even when no case matched.
			m_Step++;
		}
	}
}
