/*
 * Takes the oldest queued table index, walks to that table's ServedPos and turns to
 * ServedRotationY. 2.5 seconds after arrival, every waiting customer is served and the waitress
 * advances.
 */
using UnityEngine;
using ClientCore;

public class SimpleWaitress_ServeDishesState : State<Simple_Waitress>
{
    int TableIndex;

    protected override void OnEnter(Simple_Waitress owner)
    {
        base.OnEnter(owner);
        owner.TakeFoodWalkAnim();

        //从上菜队列中取出一个桌子的序号
        TableIndex = SimpleAIController.instance.GetDishUpPos();

        Debug.Log(TableIndex);

        // For -1 (an empty queue) she doesn't move and UpdateState is never called, so the
        // waitress stays in this state.
        if (TableIndex != -1)
        {
            owner.SetDestination(SimpleAIController.instance.Tables[TableIndex].ServedPos, () => {
                //owner站定后就开始上菜。                
                owner.DishUpAnim();

                //之后播放上菜动画
                owner.StartCoroutine(owner.wait(2.5f, () => {
                    //通知AI顾客上菜
                    SimpleAIController.instance.ServeDishes();
                    //最后状态切换
                    owner.UpdateState();
                }));

                //到达后转向桌子
                CharactorMove.RotateTo(owner.gameObject, Vector3.up * SimpleAIController.instance.Tables[TableIndex].ServedRotationY, owner.rotateTime, null);
            });
        }
        else
        {
            Debug.LogError("全部都是空桌！");
        }
    }
}
