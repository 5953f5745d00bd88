/*
 * Drives a musician character's instrument animation through an Animator integer and a list of
 * instrument props. Play puts the character in place and shows the prop for the saved instrument
 * id (169, 170 or 171). PlayMusic is started by StartLoopPlay and repeats that choice as a loop of
 * playing and timed rests. StopPlay ends the loop and hides every prop. The loop reads
 * PlayerData.instance.BrunoInstrumentType on each cycle, so a change to that value takes effect at
 * the next rest.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using SWS;

public class BrunoAI : AbstractCharactor {
    private ItemList list;
    public int waitTime = 30;//播放音乐的时间间隔
    public int idleTime = 10;//休息的时间
    /// <summary>
    /// When false, StartLoopPlay does nothing, so the character keeps playing with no rest breaks.
    /// </summary>
    public bool HaveRest = true;

    /// <summary>
    /// anim and Smove belong to the base class and are assigned here; SetAnim and SetWalk need anim
    /// set before they run.
    /// </summary>
    private void Awake()
    {
        anim = GetComponent<Animator>();
        Smove = GetComponent<splineMove>();
        list = GetComponent<ItemList>();
    }

    IEnumerator PlayMusic()
    {
        //播放上次退出时候的状态
        Play(PlayerData.instance.BrunoInstrumentType);
        // Runs until StopPlay calls StopAllCoroutines. Each pass plays for waitTime seconds, then
        // runs the rest sequence for the current instrument.
        while (true)
        {
            yield return new WaitForSeconds(waitTime);

            // Example: with waitTime 30 and idleTime 10, the cello plays 30 s, rests 10 s with its
            // prop hidden, then plays again.
            switch (PlayerData.instance.BrunoInstrumentType)
            {
                case 169://钢琴
                    SetAnim(9);
                    yield return new WaitForSeconds(0.5f);
                    SetAnim(15);
                    yield return new WaitForSeconds(idleTime);
                    SetAnim(7);
                    yield return new WaitForSeconds(0.5f);
                    SetAnim(8);
                    break;
                case 170://大提琴
                    SetAnim(15);
                    // The prop is hidden for the rest and shown again with play state 5, the same
                    // state ShowPlayCello uses.
                    list.GetObj("Cello").SetActive(false);
                    yield return new WaitForSeconds(idleTime);
                    SetAnim(5);
                    list.GetObj("Cello").SetActive(true);
                    break;
                case 171://手风琴
                    SetAnim(3);
                    yield return new WaitForSeconds(1f);
                    list.GetObj("Accordion").SetActive(false);
                    SetAnim(40);
                    yield return new WaitForSeconds(idleTime);
                    SetAnim(1);
                    yield return new WaitForSeconds(0.5f);
                    SetAnim(2);
                    list.GetObj("Accordion").SetActive(true);
                    break;
                // Unknown ids skip the rest and wait another waitTime.
                default:
                    break;
            }
        }
    }

    public void StartLoopPlay()
    {
        if (HaveRest)
        {
            StartCoroutine(PlayMusic());
        }
    }
    /// <summary>
    /// Stops every coroutine on this component, not only PlayMusic, and leaves the character in
    /// state 40 with all props hidden.
    /// </summary>
    public void StopPlay()
    {
        StopAllCoroutines();

        SetAnim(40);
        list.HideAll();
    }

    /// <summary>
    /// Every animation state in this class goes through the "BrunoInt" integer; SetWalk writes 11
    /// to it.
    /// </summary>
    public override void SetAnim(int value)
    {
        anim.SetInteger("BrunoInt", value);
    }


    public override void SetWalk()
    {
        anim.SetInteger("BrunoInt", 11);
    }

    //播放大提琴
    public void ShowPlayCello()
    {
        // The cello and the accordion share this position and facing; the piano uses another spot
        // and faces the other way.
        transform.position = new Vector3(36.929f, 0, 13.270f);
        transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
        SetAnim(5);
        list.GetObj("Cello").SetActive(true);
        list.GetObj("Accordion").SetActive(false);

    }

    //播放钢琴
    public void ShowPlayPiano()
    {
        transform.position = new Vector3(38.000f, 0, 12.8f);
        transform.rotation = Quaternion.Euler(Vector3.zero);
        SetAnim(8);
        list.HideAll();
    }

    //播放手风琴
    public void ShowPlayAccordion()
    {
        transform.position = new Vector3(36.929f, 0, 13.270f);
        transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
        SetAnim(2);

        list.GetObj("Cello").SetActive(false);
        list.GetObj("Accordion").SetActive(true);
    }

    /// <summary>
    /// Maps an instrument id to its pose. Any other value only logs and leaves the character as it
    /// was.
    /// </summary>
    public void Play(int BrunoInstrumentType)
    {
        switch (BrunoInstrumentType)
        {
            case 169:
                ShowPlayPiano();
                break;
            case 170:
                ShowPlayCello();
                break;
            case 171:
                ShowPlayAccordion();
                break;
            default:
                Debug.Log(BrunoInstrumentType + "不是BrunoInstrumentType中的一个值！");
                break;
        }
    }

}
