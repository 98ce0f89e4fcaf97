/*
 * A Button that, when clicked, runs a navigation coroutine on its parent flow controller,
 * optionally after waiting for the end of the frame. A back button takes its target from history.
 * Otherwise the button shows m_ScreenToShow and hides either the controller's current screen, when
 * m_HideCurrentScreen is set, or m_ScreenToHide.
 */
using System.Collections;using UnityEngine;using UnityEngine.UI;namespace DorreMex.Framework.GUITools{public class UIFlowNavigationButton:Button{public bool m_HideCurrentScreen=true;public UIFlowScreen.Transition m_ScreenToHideTransition=UIFlowScreen.Transition.Hide;public UIFlowScreen m_ScreenToHide;public UIFlowScreen.Transition m_ScreenToShowTransition=UIFlowScreen.Transition.Show;public bool m_IsBackButton;public bool m_InsertInHistory=true;public UIFlowScreen m_ScreenToShow;public bool m_WaitOneFrame;protected UIFlowController m_FlowController;protected override void Awake()
{base.Awake();m_FlowController=GetComponentInParent<UIFlowController>();onClick.AddListener(Navigate);}
private void Navigate()
{m_FlowController.StartCoroutine(DoNavigation());}
private IEnumerator DoNavigation()
{if(m_WaitOneFrame)
{yield return new WaitForEndOfFrame();}
if(m_IsBackButton)
{m_ScreenToShow=m_FlowController.PopLastScreenInHistory();}
// The change goes through the target screen's own controller, which can differ from the button's
// parent controller.
var flowController=m_ScreenToShow.GetController();if(m_HideCurrentScreen)
{m_ScreenToHide=flowController.GetCurrentScreen();}
flowController.ChangeScreen(
m_ScreenToHide,
m_ScreenToHideTransition,
m_ScreenToShow,
m_ScreenToShowTransition,
!m_IsBackButton && m_InsertInHistory);
// Drops the null ChangeScreen pushed for this back change, so the next back goes below the shown screen.
if(m_IsBackButton)
{flowController.PopLastScreenInHistory();}}}}
