/*
 * Base for NavMesh-driven characters that a FilmInvolvedAICtrl switches on and off: each instance
 * registers its StartAI and StopAI with the controller while enabled and unregisters them when
 * disabled. Subclasses supply setup through Init, which Awake calls, and share walk, animation and
 * steering-rotation helpers.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public abstract class FilmInvolvedAI : AbstractCharactor
{
    public NavMeshAgent nav;

    protected void Awake()
    {
        Init();
    }

    protected virtual void OnEnable()
    {
        StartCoroutine(AddEvent());
    }

    protected virtual void Start()
    {

    }

    private IEnumerator AddEvent()
    {
        // Polls once per frame until the controller exists, so the order in which this object and
        // the controller are enabled does not matter.
        while (FilmInvolvedAICtrl.instance == null)
        {
            yield return null;
        }
        FilmInvolvedAICtrl.instance.AddEvent(StartAI, StopAI);
    }

    protected virtual void OnDisable()
    {
        // Any exception here, such as the controller already being gone, is caught and logged so
        // disabling still completes.
        try
        {
            FilmInvolvedAICtrl.instance.RemoveEvent(StartAI, StopAI);
        } catch
        {
            print("FilmInvolvedAICtrl RemoveEvent方法空指针！");
        }
    }

    protected virtual void Init()
    {
        
    }

    public abstract void StartAI();

    public abstract void StopAI();

    public override void SetWalk()
    {
        anim.SetBool("PlayerWalk", true);
        SetAnim(-1);
        anim.SetInteger("LilyInt", -1);
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    /// <param name="value">动画参数</param>
    public override void SetAnim(int value)
    {
        anim.SetInteger("PlayerAi", value);
    }

    protected void extraRotation()
    {
        // Skips the turn when the steering target is under 0.1 units away, where the look
        // direction would be near zero; otherwise it slerps by 8 times the frame time.
        if (Vector3.Distance(nav.steeringTarget, transform.position) >= 0.1f)
        {
            Vector3 _dir = (nav.steeringTarget - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(_dir), 8f * Time.deltaTime);
        }
    }
}
