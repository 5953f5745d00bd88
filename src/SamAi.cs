/*
 * Once started, waits `time` seconds in a loop. Each time, if progress exceeds 25, it sets SamInt
 * to 5 for 2.3 s and then returns it to the resting value 40. StopAI ends the loop and forces that
 * resting value.
 */
using ClientCore;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SamAi : FilmInvolvedAI
{
    public float time = 8;

    protected override void Start()
    {
        // The coroutine waits `time` seconds before touching anim, so caching anim after StartAI
        // still happens before its first use.
        StartAI();

        anim = GetComponent<Animator>();
    }

    IEnumerator DoAction()
    {
        while (true)
        {
            yield return new WaitForSeconds(time);
            if (GameRecord.User.progressPlot > 25)
            {
                anim.SetInteger("SamInt", 5);
                yield return new WaitForSeconds(2.3f);
                anim.SetInteger("SamInt", 40);
            }
        }
    }

    public override void StartAI()
    {
        StartCoroutine(DoAction());
    }

    public override void StopAI()
    {
        StopAllCoroutines();
        anim.SetInteger("SamInt", 40);
    }

    public void SetAppearState()
    {
        // Uses the same position and facing as the PlayerMoveAi.SitAi spawn that sets SamInt.
        transform.position = new Vector3(-12.26f, 0, 13.1f);
        transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
    }
}
