/*
 * Leaves the order line, so PlaceOrder can wake the waitress once the line is empty. The customer
 * then walks to the seat path's start, follows it forward, sits, faces SeatRotationY and calls
 * UpdateState after 3 seconds.
 */
using UnityEngine;
using ClientCore;

public class SimpleCustomer_GoToSeatState : State<Simple_Customer>
{
    protected override void OnEnter(Simple_Customer owner)
    {
        base.OnEnter(owner);
        owner.Order = false;
        //离开点餐队列
        SimpleAIController.instance.WaitOnLine.Dequeue();
        SimpleAIController.instance.PlaceOrder();
        // Turns forward walking back on after GoAway reversed it for a reused customer.
        owner.Smove.reverse = false;
        //先走到入座路径的起点，再沿路径走到座位
        CharactorMove.MoveTo(owner.gameObject, owner.entrySeatPath.GetPathPoints(false)[0], owner.rotateTime, owner.WalkAnim, () => {
            CharactorMove.MoveToPath(owner.Smove, owner.entrySeatPath, owner.WalkAnim, () => {
                owner.SitDownAnim();
                owner.StartCoroutine(owner.wait(3f, owner.UpdateState));
                //就座时的朝向
                CharactorMove.RotateTo(owner.gameObject, Vector3.up * owner.SeatRotationY, owner.rotateTime, null);
            });
        });
    }
}
