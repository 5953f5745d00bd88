/*
 * A viewer moved by a NavMeshAgent rather than a spline. Setting a destination also starts the
 * walk animation and returns the agent to the caller, and SetIdle switches the animator back.
 */
using UnityEngine;
using UnityEngine.AI;

public class BranViewerAI : AbstractCharactor
{
    private NavMeshAgent nav;
	[HideInInspector]
    public Vector3 Destination;

    void Awake()
    {
        anim = GetComponent<Animator>();
        nav = GetComponent<NavMeshAgent>();
    }

    void Start()
	{
    }

    private void extraRotation()
    {
        // Turning is skipped within 0.1 units of the steering target, where the look direction is
        // near zero; otherwise rotation eases toward it each frame.
        if (Vector3.Distance(nav.steeringTarget, transform.position) >= 0.1f)
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(nav.steeringTarget - transform.position), 10 * Time.deltaTime);
    }

    void Update()
	{
        extraRotation();
	}

    public NavMeshAgent SetNavDestination(Vector3 tatget)
	{
        if (!nav.enabled)
            nav.enabled = true;
        nav.SetDestination(tatget);
        SetWalk();
        return nav;
	}

    public override void SetWalk()
    {
        anim.SetBool("PlayerWalk", true);
        anim.SetInteger("PlayerAi", 0);
    }

    public override void SetAnim(int value)
    {
    }

    public void SetIdle()
	{
        anim.SetBool("PlayerWalk", false);
        anim.SetInteger("PlayerAi", 4);
    }
}
