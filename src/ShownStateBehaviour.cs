using UnityEngine;namespace DorreMex.Framework.GUITools{public class ShownStateBehaviour:UIFlowStateBehaviour{public override void OnStateEnter(Animator animator,AnimatorStateInfo stateInfo,int layerIndex)
{UIFlowController flowController=GetUIFlowController(animator);UIFlowScreen flowScreen=GetUIFlowScreen(animator);flowController.GetNotifiedScreenShown(flowScreen);flowScreen.ShowScreen();}}}
