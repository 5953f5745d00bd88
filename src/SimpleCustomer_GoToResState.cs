/*
 * Navigates the customer to the controller's entry point and calls UpdateState on arrival.
 */
using UnityEngine;
using ClientCore;

public class SimpleCustomer_GoToResState : State<Simple_Customer>
{
    protected override void OnEnter(Simple_Customer owner)
    {
        base.OnEnter(owner);
        owner.SetDestination(SimpleAIController.instance.EntryLinePos, owner.UpdateState);
    }
}
