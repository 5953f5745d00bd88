/*
 * Marks the waitress as waiting and advances any queued customers. It then snaps her to the
 * counter and starts the idle phone loop.
 */
using UnityEngine;
using ClientCore;

public class SimpleWaitress_SellState : State<Simple_Waitress>
{
    protected override void OnEnter(Simple_Waitress owner)
    {
        base.OnEnter(owner);
        owner.IdleAnim();
        owner.WaitForCustomer = true;

        // AI事务
        SimpleAIController.instance.ReceptionCustomers();

        owner.SetCashPos();
        owner.StartWaitForCustomerAction();
    }
}
