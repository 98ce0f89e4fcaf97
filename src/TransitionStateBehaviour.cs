/*
 * An animator state hook that tells the parent UIFlowController when a screen enters or leaves a
 * transition state. The controller uses these calls to block input in the meantime.
 */
using UnityEngine;namespace DorreMex.Framework.GUITools{public class TransitionStateBehaviour:UIFlowStateBehaviour{public override void OnStateEnter(Animator animator,AnimatorStateInfo stateInfo,int layerIndex)
{UIFlowController flowController=GetUIFlowController(animator);flowController.GetNotifiedScreenInTransition(GetUIFlowScreen(animator));}
public override void OnStateExit(Animator animator,AnimatorStateInfo stateInfo,int layerIndex)
{UIFlowController flowController=GetUIFlowController(animator);flowController.GetNotifiedScreenOutOfTransition(GetUIFlowScreen(animator));}}}
