/*
 * Clears WaitForEat and plays the eating animation; after EatTime seconds, UpdateState sends the
 * customer on to leave.
 */
using UnityEngine;
using ClientCore;

public class SimpleCustomer_EatState : State<Simple_Customer>
{
    protected override void OnEnter(Simple_Customer owner)
    {
        base.OnEnter(owner);
        owner.WaitForEat = false;
        owner.EatAnim();
        owner.StartCoroutine(owner.wait(owner.EatTime, owner.UpdateState));
    }
}
