/*
 * Runs the hotdog waitress's dish-up step. She plays animation 42 along DishUpPath; on arrival she
 * plays 43 and turns to rotation zero. After owner.wait(3, ...) the dishes are served, the
 * animation resets to 40 and UpdateState is called.
 */
using UnityEngine;
using ClientCore;

public class HotdogWaitress_DishUpState : State<Hotdog_Waitress>
{ 
    protected override void OnEnter(Hotdog_Waitress owner)
    {
        base.OnEnter(owner);
        //端菜
        owner.SetAnim(42);
        CharactorMove.MoveToPath(owner.Smove, owner.DishUpPath, null, () => {
            owner.SetAnim(43);
            //上菜的同时需要朝向玩家
            CharactorMove.RotateTo(owner.gameObject, Vector3.zero, owner.rotateTime, null);
            //上菜 
            owner.StartCoroutine(owner.wait(3, () => {
                HotdogAIController.instance.ServeDishes();
                owner.SetAnim(40);
                owner.UpdateState();
            }));            
        });
    }
}
