/*
 * Passes the state's clip to EnterAction when the animator enters the state and to ExitAction when
 * it leaves. If a callback is still unassigned, a coroutine on BranAIController.instance waits
 * until it is set and then calls it. This lets callbacks be wired after the animator has started.
 */
using ClientCore;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlaySoundBehaviour : StateMachineBehaviour
{
    public AudioClip audio;

    public Action<AudioClip> EnterAction;
    public Action<AudioClip> ExitAction;

    private WaitForEndOfFrame waitFrame = new WaitForEndOfFrame();

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        if(EnterAction != null)
        {
            EnterAction(audio);
        }
        else
        {
            // The lambda reads the field on each check, so an assignment made later is picked up.
            BranAIController.instance.StartCoroutine(GetAction(() => EnterAction));
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);

        if(ExitAction != null)
        {
            ExitAction(audio);
        }
        else
        {
            BranAIController.instance.StartCoroutine(GetAction(() => ExitAction));
        }
    }

    IEnumerator GetAction(Func<Action<AudioClip>> getAction)
    {
        // Polls once per end of frame, reusing the single cached WaitForEndOfFrame. It keeps
        // waiting for as long as the field stays null.
        while(getAction() == null)
        {
            yield return waitFrame;
        }

        getAction()(audio);
    }
}
