/*
 * Hides the plate and walks back to CashPos, turning to CashRot before UpdateState returns her to
 * selling.
 */
using UnityEngine;
using ClientCore;

public class SimpleWaitress_GoBackState : State<Simple_Waitress>
{
    protected override void OnEnter(Simple_Waitress owner)
    {
        base.OnEnter(owner);
        owner.WalkAnim();
        owner.Plate.SetActive(false);
        owner.SetDestination(owner.CashPos, () => {
            CharactorMove.RotateTo(owner.gameObject, owner.CashRot, owner.rotateTime, owner.UpdateState);
        });
    }
}
