/*
 * Ends the ordering step by dequeuing this customer through PlaceOrder, then walks them to a fixed
 * point by the counter, along the seat path, turns them to the seat and sits them down. After
 * SitDownTime it sets WaitForEat without calling UpdateState, so the customer waits here until
 * ServeDishes moves them on to eating.
 */
using ClientCore;
using UnityEngine;

public class HotdogCustomer_GoToSeatState : State<Hotdog_Customer>
{
    protected override void OnEnter(Hotdog_Customer owner)
    {
        base.OnEnter(owner);
        // Must run exactly once per customer who entered the line, because it dequeues the front
        // entry.
        HotdogAIController.instance.PlaceOrder();
        owner.Order = false;

        Vector3 MoveTo = new Vector3(-41, 0, -1.2f);

        CharactorMove.MoveTo(owner.gameObject , MoveTo , owner.rotateTime , () => 
        {
            owner.WalkAnim();
        } , () => 
        {
            CharactorMove.MoveToPath(owner.Smove, owner.seatInfo.GoToSeatPath, null, () =>
            {
                owner.anim.SetBool("PlayerWalk", false);
                CharactorMove.RotateTo(owner.gameObject, new Vector3(0, owner.seatInfo.SeatRotation, 0), owner.rotateTime, () =>
                {
                    owner.anim.SetInteger("PlayerAi", 2);
                    owner.StartCoroutine(owner.wait(owner.SitDownTime, () =>
                    {
                        owner.SetAnim(5);
                        owner.WaitForEat = true;
                    }));
                });
            });
        });
    }
}
