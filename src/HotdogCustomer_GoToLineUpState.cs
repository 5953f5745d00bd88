/*
 * Adds the customer to the shop line and walks them to the queue slot that matches their place in
 * it. It then faces them forward, sets Order and reports through UpdateState, so the controller
 * can start the order if the waitress is ready.
 */
using ClientCore;
using DG.Tweening;
using UnityEngine;

public class HotdogCustomer_GoToLineUpState : State<Hotdog_Customer>
{
    private Vector3 MovePos;

    protected override void OnEnter(Hotdog_Customer owner)
    {
        base.OnEnter(owner);
        // Order stays false while the customer walks, so ReceptionCustomers cannot advance someone
        // who has not reached the line yet.
        owner.Order = false;
        HotdogAIController.instance.WaitOnLine.Enqueue(owner);
        // The slot comes from the count right after enqueueing, so the first customer takes slot
        // 0.
        MovePos = HotdogAIController.instance.QueuePos[HotdogAIController.instance.WaitOnLine.Count-1];

        CharactorMove.MoveTo(owner.gameObject , MovePos , owner.rotateTime , null, () =>
        {
			owner.Order = true;
            owner.anim.SetBool("PlayerWalk", false);
			owner.anim.SetInteger("PlayerAi", 4);
            CharactorMove.RotateTo(owner.gameObject, Vector3.zero, owner.rotateTime, owner.UpdateState);
        });
    }
}
