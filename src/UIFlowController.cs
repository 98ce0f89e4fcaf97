/*
 * Keeps the name registry, the current screen and a history stack for a set of UI screens.
 * ChangeScreen plays the hide and show transitions, brings the shown screen to the front, pushes
 * it or a null marker onto history and makes it current. Animator state behaviours report when
 * screens enter and leave transitions, and the CanvasGroup blocks input while any screen is in
 * transit.
 */
using DorreMex.Framework.Extensions;using System.Collections.Generic;using UnityEngine;namespace DorreMex.Framework.GUITools{[RequireComponent(typeof(CanvasGroup))]public class UIFlowController:MonoBehaviour{private CanvasGroup m_CanvasGroup;private Dictionary<string,UIFlowScreen>m_ManagedScreens=new Dictionary<string,UIFlowScreen>();private HashSet<UIFlowScreen>m_ScreensInTransit;private Stack<UIFlowScreen>m_History=new Stack<UIFlowScreen>();private UIFlowScreen m_CurrentScreen;public void Awake()
{m_CanvasGroup=GetComponent<CanvasGroup>();m_ScreensInTransit=new HashSet<UIFlowScreen>();}
private void AddScreenInTransit(UIFlowScreen screen)
{m_ScreensInTransit.Add(screen);m_CanvasGroup.interactable=false;}
/// <summary>
/// Turns interaction back on only when the set is empty, so overlapping transitions, such as one
/// hiding and one showing, keep input blocked until both finish.
/// </summary>
private void RemoveScreenInTransit(UIFlowScreen screen)
{m_ScreensInTransit.Remove(screen);if(m_ScreensInTransit.Count==0)
{m_CanvasGroup.interactable=true;}}
public void GetNotifiedScreenShown(UIFlowScreen screen) {}
public void GetNotifiedScreenHidden(UIFlowScreen screen) {}
public void GetNotifiedScreenInTransition(UIFlowScreen screen)
{AddScreenInTransit(screen);}
public void GetNotifiedScreenOutOfTransition(UIFlowScreen screen)
{RemoveScreenInTransit(screen);}
public void AddScreenToHistory(UIFlowScreen screen)
{m_History.Push(screen);}
/// <summary>
/// Discards the top entry, which is the screen now shown, then skips null markers and returns the
/// nearest real screen without removing it. It throws if the stack runs empty.
/// </summary>
public UIFlowScreen PopLastScreenInHistory()
{m_History.Pop();while(m_History.Count>0 &&m_History.Peek()==null)
m_History.Pop();return m_History.Peek();}
public void SetCurrentScreen(UIFlowScreen screen)
{m_CurrentScreen=screen;}
public UIFlowScreen GetCurrentScreen()
{return m_CurrentScreen;}
public void ChangeScreen(
UIFlowScreen screenToHide,
UIFlowScreen.Transition screenToHideTransition,
UIFlowScreen screenToShow,
UIFlowScreen.Transition screenToShowTransition,
bool insertInHistory)
{if(!screenToShow.gameObject.activeInHierarchy||
(screenToHide!=null&&!screenToHide.gameObject.activeInHierarchy))
{Debug.LogWarning("The screen to show or hide is disabled, behaviour will be undetermined");}
if(screenToHide!=null)
screenToHide.ApplyTransition(screenToHideTransition);
screenToShow.ApplyTransition(screenToShowTransition);
// Drawing follows sibling order, so this puts the shown screen on top.
screenToShow.transform.SetAsLastSibling();if(insertInHistory)
{AddScreenToHistory(screenToShow);}
else
{AddScreenToHistory(null);}
SetCurrentScreen(screenToShow);}
/// <summary>
/// Hides whatever is current; before any screen has been set there is none, and only the new one shows.
/// </summary>
public void ChangeScreen(UIFlowScreen screenToShow,bool insertInHistory)
{ChangeScreen(m_CurrentScreen,UIFlowScreen.Transition.Hide,screenToShow,UIFlowScreen.Transition.Show,insertInHistory);}
/// <summary>
/// Names must be unique: Add throws on a duplicate name, and GetScreen throws on an unknown one.
/// </summary>
public void RegisterScreen(string screenName,UIFlowScreen screen)
{m_ManagedScreens.Add(screenName,screen);}
public UIFlowScreen GetScreen(string screenName)
{return m_ManagedScreens[screenName];}}}
