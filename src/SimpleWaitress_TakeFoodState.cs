/*
 * Stops the phone loop and clears WaitForCustomer, so customers newly reaching the line no longer
 * advance. She then walks to TakeFoodPos and advances on arrival.
 */
using UnityEngine;
using ClientCore;

//简餐厅AI
public class SimpleWaitress_TakeFoodState : State<Simple_Waitress>
{
    protected override void OnEnter(Simple_Waitress owner)
    {
        base.OnEnter(owner);
        //取消等待客户的协程，因为这个协程里修改最后的结果是让owner待机，把协程停掉。
        owner.StopWaitForCustomerAction();
        owner.WaitForCustomer = false;
        owner.SetDestination(SimpleAIController.instance.TakeFoodPos, owner.UpdateState);
        owner.WalkAnim();
    }
}
