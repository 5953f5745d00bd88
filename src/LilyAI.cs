/*
 * When the story progress is past 108, this character walks to a fixed spot, turns to a set angle
 * and then loops a cleaning routine, showing a rag while cleaning. Update detects arrival and
 * disables the agent so arrival fires once. StopAI ends the loop by stopping coroutines and
 * resetting the animator.
 */
using System.Collections;
using UnityEngine;

public class LilyAI : FilmInvolvedAI
{
    private GameObject rag;

    public float time = 10f;

    public override void StartAI()
    {
        if (ClientCore.GameRecord.User.progressPlot > 108)
        {
            try
            {
                // nav is the public field here, because Init in this class fetches only the
                // Animator.
                nav.enabled = true;
                nav.SetDestination(new Vector3(24.25f, 0f, 7.2f));
                SetWalk();
            } catch
            {
                print("Lily已被Destory");
            }
        }
    }

    protected override void Init()
    {
        anim = GetComponent<Animator>();
    }

    public override void StopAI()
    {
        if (nav.enabled)
        {
            nav.enabled = false;
        }

        if (rag != null)
        {
            rag.SetActive(false);
        }
        StopAllCoroutines();

        anim.SetInteger("LilyInt", 40);
        SetAnim(-1);
        anim.SetBool("PlayerWalk", false);
    }

    private void StopNav()
    {
        nav.isStopped = true;
        nav.enabled = false;
        SetAnim(4);
        anim.SetBool("PlayerWalk", false);
        anim.SetInteger("LilyInt", -1);
    }

    private void Update()
    {
        extraRotation();
        // StopNav turns the agent off, which also keeps this check from firing on later frames.
        if (nav.enabled && Vector3.Distance(transform.position,nav.destination) <= 0.1f)
        {
            StopNav();
            RotateTo(new Vector3(0, -35, 0), 0.3f, () => { StartCoroutine(StartClean()); });
        }
    }

    IEnumerator StartClean()
    {
        while (true)
        {
            // Each round waits time seconds idle, cleans for 10 seconds, then returns to the idle
            // pose and hides the rag.
            yield return new WaitForSeconds(time);
            Clean();
            yield return new WaitForSeconds(10);
            SetAnim(4);
            anim.SetInteger("LilyInt", -1);
            if (rag != null)
            {
                rag.SetActive(false);
            }
        }        
    }

    private void Clean()
    {
        SetAnim(-1);
        anim.SetInteger("LilyInt", 17);
        // The rag is looked up once from ItemList and cached; if none is found, the animation
        // still plays.
        if (rag == null)
        {
            rag = GetComponent<ItemList>().GetObj("Rag");
        }
        if (rag != null)
        {
            rag.SetActive(true);
        }

    }
}
