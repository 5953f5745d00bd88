/*
 * Plays the ordering animation for OrderTime and then asks the controller, through UpdateState,
 * whether the customer may move on.
 */
using ClientCore;
using UnityEngine;

public class HotdogCustomer_OrderState : State<Hotdog_Customer>
{
    protected override void OnEnter(Hotdog_Customer owner)
    {
        base.OnEnter(owner);

        owner.anim.SetInteger("PlayerAi", 1);
        owner.StartCoroutine(owner.wait(owner.OrderTime, () => { owner.UpdateState(); }));
    }
}
