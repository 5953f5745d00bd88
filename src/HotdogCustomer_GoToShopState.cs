/*
 * Walks a freshly spawned customer along the seat's shop path with the walk animation; at the last
 * waypoint it stops the walk and reports through UpdateState.
 */
using ClientCore;
using DG.Tweening;
using UnityEngine;

public class HotdogCustomer_GoToShopState : State<Hotdog_Customer>
{
    protected override void OnEnter(Hotdog_Customer owner)
    {
        base.OnEnter(owner);

        CharactorMove.MoveToPath(owner.Smove,owner.seatInfo.GoToShopPath , () => { owner.WalkAnim(); } , 
        () =>
        {
            owner.anim.SetBool("PlayerWalk", false);
			owner.UpdateState();
        });
    }
}
