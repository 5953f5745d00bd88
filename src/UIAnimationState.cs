/*
 * Animator state callbacks that pass the enter and exit of each animation state to a BaseWindow on
 * the same GameObject, if there is one.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary> UI动画播放控制 </summary>
public class UIAnimationState : StateMachineBehaviour
{

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);
        var window = animator.gameObject.GetComponent<BaseWindow>();
        if (window != null)
        {
            window.StartAnimationState(stateInfo);
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);

        // The animator is switched off and its "state" parameter reset to 0 before the window
        // hears of the exit.
        animator.enabled = false;
        animator.SetInteger("state", 0);

        var window = animator.gameObject.GetComponent<BaseWindow>();
        if (window != null)
        {
            window.ExitAnimationState(stateInfo);
        }
    }
}
