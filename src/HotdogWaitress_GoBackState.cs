/*
 * Walks the hotdog waitress back along GoBackPath with animation 11. On arrival she switches to
 * 40, turns to yaw 180 and calls UpdateState.
 */
using UnityEngine;
using ClientCore;

public class HotdogWaitress_GoBackState : State<Hotdog_Waitress>
{ 
    protected override void OnEnter(Hotdog_Waitress owner)
    {
        base.OnEnter(owner);
        owner.SetAnim(11);
        CharactorMove.MoveToPath(owner.Smove, owner.GoBackPath, null, () =>
        {
            owner.SetAnim(40);
            CharactorMove.RotateTo(owner.gameObject, Vector3.up * 180, owner.rotateTime, () => {
                owner.UpdateState();
            });
        });
        // This runs right after the move is issued, turning her toward the path's second waypoint,
        // so GoBackPath needs at least two waypoints.
        Vector3 lookDir = owner.GoBackPath.waypoints[1].position - owner.gameObject.transform.position;
        CharactorMove.RotateTo(owner.gameObject, Quaternion.LookRotation(lookDir).eulerAngles, owner.rotateTime, null);
    }
}
