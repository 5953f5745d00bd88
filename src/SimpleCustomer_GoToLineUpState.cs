/*
 * Joins the order line and walks to the slot matching its place in line. On arrival Order becomes
 * true, so HandleMess can advance the customer once the waitress is waiting.
 */
using UnityEngine;
using ClientCore;

public class SimpleCustomer_GoToLineUpState : State<Simple_Customer>
{
    Vector3 MovePos;

    protected override void OnEnter(Simple_Customer owner)
    {
        base.OnEnter(owner);
        owner.Order = false;
        SimpleAIController.instance.WaitOnLine.Enqueue(owner);
        // The fourth customer in line takes QueuePos[3].
        MovePos = SimpleAIController.instance.QueuePos[SimpleAIController.instance.WaitOnLine.Count - 1];

        CharactorMove.MoveTo(owner.gameObject, MovePos, owner.rotateTime, owner.WalkAnim, () =>
        {
            owner.Order = true;
            owner.IdleAnim();
            //点餐时朝向吧台
            CharactorMove.RotateTo(owner.gameObject, Vector3.zero, owner.rotateTime, owner.UpdateState);
        });
    }
}
