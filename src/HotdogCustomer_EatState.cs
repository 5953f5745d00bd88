/*
 * Shows the food prop at the customer's seat, plays the eating animation, and after EatTime hands
 * back to the controller through UpdateState.
 */
using ClientCore;
using UnityEngine;

public class HotdogCustomer_EatState : State<Hotdog_Customer>
{
    protected override void OnEnter(Hotdog_Customer owner)
    {
        base.OnEnter(owner);
        HotdogAIController.instance.ShowFoods(owner.seatInfo.SeatNum - 1, true);
        owner.SetAnim(3);

        owner.StartCoroutine(owner.wait(owner.EatTime, ()=> 
        {
            owner.SetAnim(5);
            owner.UpdateState();
        }));
    }
}
