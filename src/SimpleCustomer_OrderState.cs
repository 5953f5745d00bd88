/*
 * Plays the ordering animation and, after 3 seconds, asks HandleMess whether to move on.
 */
using UnityEngine;
using ClientCore;

public class SimpleCustomer_OrderState : State<Simple_Customer>
{
    protected override void OnEnter(Simple_Customer owner)
    {
        base.OnEnter(owner);        
        owner.OrderAnim();
        //等待3秒
        owner.StartCoroutine(owner.wait(3f, owner.UpdateState));
    }
}
