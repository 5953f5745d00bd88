/*
 * Hides the seat's food and plays the stand-up animation. After StandUpTime it walks the customer
 * along the seat's leave path and turns them to the seat rotation before calling UpdateState,
 * which ends the cycle and returns the customer to the pool.
 */
using ClientCore;
using DG.Tweening;
using UnityEngine;

public class HotdogCustomer_GoAwayState : State<Hotdog_Customer>
{
    protected override void OnEnter(Hotdog_Customer owner)
    {
        base.OnEnter(owner);
        HotdogAIController.instance.ShowFoods(owner.seatInfo.SeatNum - 1, false);
        owner.SetAnim(6);

        owner.StartCoroutine(owner.wait(owner.StandUpTime, () =>
        {
            CharactorMove.MoveToPath(owner.Smove, owner.seatInfo.GoAwayPath, ()=> { owner.WalkAnim(); }, ()=>
            {
                CharactorMove.RotateTo(owner.gameObject, new Vector3(0, owner.seatInfo.SeatRotation, 0), owner.rotateTime, owner.UpdateState);
            });
        }));
    }
}
