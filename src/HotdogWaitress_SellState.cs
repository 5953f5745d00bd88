/*
 * Puts the waitress behind the counter, ready to take orders: it sets WaitForCustomer, advances
 * any customers already waiting in line, and snaps her into the counter pose.
 */
using ClientCore;
using UnityEngine;

public class HotdogWaitress_SellState : State<Hotdog_Waitress>
{
    protected override void OnEnter(Hotdog_Waitress owner)
    {
        base.OnEnter(owner);
        owner.WaitForCustomer = true;
        // Runs after the flag is set, so customers who reach the line later are advanced by
        // HandleCustomer instead.
        HotdogAIController.instance.ReceptionCustomers();
        owner.gameObject.transform.position = new Vector3(-39 , 0 , 1.6f);
        owner.gameObject.transform.rotation = Quaternion.Euler(new Vector3(0 , 180, 0));
        owner.SetAnim(45);
    }
}
