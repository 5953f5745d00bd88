/*
 * Frees the customer's seat first and stands up. After 3 seconds the customer walks the seat path
 * in reverse, then navigates to a random exit before calling UpdateState.
 */
using UnityEngine;
using ClientCore;

public class SimpleCustomer_GoAwayState : State<Simple_Customer>
{
    protected override void OnEnter(Simple_Customer owner)
    {
        base.OnEnter(owner);
        SimpleAIController.instance.RecoverySeats(owner);
        owner.StandUpAnim();
        owner.Smove.reverse = true;
        owner.StartCoroutine(owner.wait(3f, () => {
            CharactorMove.MoveToPath(owner.Smove, owner.entrySeatPath, owner.WalkAnim, () => {
                owner.SetDestination(SimpleAIController.instance.RandomGoToPos(), owner.UpdateState);
            });
        }));
    }
}
