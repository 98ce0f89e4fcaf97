/*
 * An animated screen managed by a parent UIFlowController. On Awake it loads an animator
 * controller from Resources, registers itself with the controller under its GameObject name and
 * activates its Root child. If it is initially visible, it also becomes the current, front-most
 * screen in history. Transitions fire as animator triggers named after the Transition values, and
 * state behaviours then call ShowScreen or HideScreen, which pass the change on to registered
 * listeners.
 */
using DorreMex.Framework.GUITools;using DorreMex.Framework.EditorTools;using DorreMex.Framework.Extensions;using System.Collections;using System.Collections.Generic;using UnityEngine;using UnityEngine.UI;namespace DorreMex.Framework.GUITools{[RequireComponent(typeof(Animator))]public class UIFlowScreen:MonoBehaviour{private const string c_RootObjectString="Root";private const string c_InitiallyVisibleString="InitiallyVisible";private const string c_InitializationTriggerString="Initialization";public bool m_InitiallyVisible=false;public enum Transition{None,Show,ShowFromLeft,ShowFromRight,ShowFromTop,ShowFromBottom,ShowScaleUp,Hide,HideToLeft,HideToRight,HideToTop,HideToBottom,HideScaleDown}
private bool m_HasBeenInitialized=false;UIFlowController m_FlowController;Animator m_Animator;Transform m_Root;private List<IScreenStateListener>m_StateListeners=new List<IScreenStateListener>();public void Awake()
{m_Animator=GetComponent<Animator>();m_Animator.runtimeAnimatorController=Resources.Load<RuntimeAnimatorController>("ScreenAnimationController");m_FlowController=transform.parent.GetComponentInParent<UIFlowController>();m_FlowController.RegisterScreen(name,this);m_Root=transform.Find(c_RootObjectString);m_Root.gameObject.SetActive(true);if(m_InitiallyVisible)
{m_FlowController.AddScreenToHistory(this);m_FlowController.SetCurrentScreen(this);transform.SetAsLastSibling();}}
/// <summary>
/// On each enable, passes the stored visibility to the animator and fires the initialization
/// trigger. m_HasBeenInitialized turns true after the first end of frame.
/// </summary>
public void OnEnable()
{m_Animator.SetBool(c_InitiallyVisibleString,m_InitiallyVisible);m_Animator.SetTrigger(c_InitializationTriggerString);StartCoroutine(Initialize());}
/// <summary>
/// Records whether Root is active so the next enable passes that visibility. The step is skipped
/// until initialization has finished.
/// </summary>
public void OnDisable()
{if(m_HasBeenInitialized)
{m_InitiallyVisible=m_Root.gameObject.activeSelf;}}
/// <summary>
/// Update(0) evaluates the trigger right away without advancing time; None changes nothing.
/// </summary>
public void ApplyTransition(Transition transition)
{if(transition!=Transition.None)
{m_Animator.Reset(AnimatorControllerParameterType.Trigger);m_Animator.SetTrigger(transition.ToString());m_Animator.Update(0);}}
public UIFlowController GetController()
{return m_FlowController;}
[EnumAction(typeof(Transition))]
public void ApplyTransition(int transition)
{ApplyTransition((Transition)transition);}
private IEnumerator Initialize()
{yield return new WaitForEndOfFrame();m_HasBeenInitialized=true;}
public void AddListener(IScreenStateListener l)
{m_StateListeners.Add(l);}
public void RemoveListener(IScreenStateListener l)
{m_StateListeners.Remove(l);}
public void ShowScreen()
{for(int i=0;i<m_StateListeners.Count;i++)
{m_StateListeners[i].OnScreenShown(this);}}
public void HideScreen()
{for(int i=0;i<m_StateListeners.Count;i++)
{m_StateListeners[i].OnScreenHidden(this);}}}}
