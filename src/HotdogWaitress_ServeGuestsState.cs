/*
 * Sends the hotdog waitress to a fixed floor point. She clears WaitForCustomer, turns to face the
 * point, walks there, turns to yaw 270 and plays animation 7; after owner.wait(5, ...) she returns
 * to 40 and calls UpdateState.
 */
using UnityEngine;
using ClientCore;

public class HotdogWaitress_ServeGuestsState : State<Hotdog_Waitress>
{
    protected override void OnEnter(Hotdog_Waitress owner)
    {
        base.OnEnter(owner);
        owner.WaitForCustomer = false;
        Vector3 MovePos = new Vector3(-40.3f, 0f, 2.5f);
        Vector3 dir = MovePos - owner.gameObject.transform.position;
        Quaternion lookRotation = Quaternion.LookRotation(dir);
        CharactorMove.RotateTo(owner.gameObject, lookRotation.eulerAngles, owner.rotateTime, () => {
            owner.SetAnim(11);
            // The move duration scales with the distance: a point 6 units away gives 6 / 1.2 = 5.
            CharactorMove.MoveTo(owner.gameObject, MovePos, dir.magnitude / 1.2f, null, () => {
                owner.SetAnim(40);
                CharactorMove.RotateTo(owner.gameObject, Vector3.up * 270, owner.rotateTime, () => {
                    owner.SetAnim(7);
                    //等待
                    owner.StartCoroutine(owner.wait(5, () => {
                        owner.SetAnim(40);
                        owner.UpdateState();
                    }));
                });                
            });            
        });                    
    }
}
