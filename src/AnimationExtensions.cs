/*
 * Sets an Animator's parameters back to the defaults stored in its controller, either every
 * parameter or only those of one given type. Each parameter is read by index and then written by
 * name, using the setter that matches its type.
 */
using UnityEngine;

public static class AnimationExtensions
{
    public static void Reset(this Animator animator, AnimatorControllerParameterType? type = null)
    {
        for (int i = 0, count = animator.parameterCount; i < count; i++)
        {
            var param = animator.GetParameter(i);

            if (type == null || type.Value == param.type) {
                switch (param.type) {
                    case AnimatorControllerParameterType.Float:
                        animator.SetFloat(param.name, param.defaultFloat);
                        break;
                    case AnimatorControllerParameterType.Int:
                        animator.SetInteger(param.name, param.defaultInt);
                        break;
                    case AnimatorControllerParameterType.Bool:
                        animator.SetBool(param.name, param.defaultBool);
                        break;
                    case AnimatorControllerParameterType.Trigger:
                        // Triggers have no value setter, so a default of true fires the trigger
                        // and any other default clears a pending one.
                        if (param.defaultBool == true)
                            animator.SetTrigger(param.name);
                        else
                            animator.ResetTrigger(param.name);
                        break;
                }
            }
        }
    }
}
