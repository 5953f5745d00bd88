/*
 * Sets WaitForEat and sits idle without calling UpdateState; only the controller's ServeDishes
 * advances the customer.
 */
using UnityEngine;
using ClientCore;

public class SimpleCustomer_WaitForEatState : State<Simple_Customer>
{
    //必须等Waitresst出菜后，并且Waitresst回到初始状态后，才能进入下一个状态
    protected override void OnEnter(Simple_Customer owner)
    {
        base.OnEnter(owner);
        owner.WaitForEat = true;
        //坐着等
        owner.SitStandAnim();
    }
}
