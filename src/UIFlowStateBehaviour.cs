/*
 * A base for animator state behaviours: it finds the screen on the animator's own object and the
 * controller on that object or an ancestor.
 */
using UnityEngine;namespace DorreMex.Framework.GUITools{public abstract class UIFlowStateBehaviour:StateMachineBehaviour{protected UIFlowController GetUIFlowController(Animator animator)
{return animator.GetComponentInParent<UIFlowController>();}
protected UIFlowScreen GetUIFlowScreen(Animator animator)
{return animator.GetComponent<UIFlowScreen>();}}}
