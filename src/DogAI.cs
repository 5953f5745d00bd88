/*
 * Drives a dog that wanders between preset points with a NavMeshAgent while the story progress
 * value is in certain ranges, and parks it at (0,0,100) otherwise. StartAI picks the point set and
 * sends the first destination. Update detects arrival, and ArriveEvent turns the dog, plays sit or
 * sleep and schedules the next SetDestination after a random pause. This loop repeats until StopAI
 * clears isWorking and stops the coroutines.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public class DogAI : FilmInvolvedAI
{
    /// <summary>
    /// Set on arrival and cleared in SetDestination, so Update handles each arrival once instead of
    /// on every frame the dog stands on the target.
    /// </summary>
    private bool isStop;

    /// <summary>
    /// 法国军犬位置坐标
    /// </summary>
    public Vector3[] FrenchPos;

    /// <summary>
    /// 非法国军犬位置坐标
    /// </summary>
    public Vector3[] SimplePos;

    /// <summary>
    /// Chosen by SetNowPositions from the progress value; GetIndex draws destinations from it.
    /// </summary>
    private Vector3[] NowPositions;

    /// <summary>
    /// 是否开始工作
    /// </summary>
    private bool isWorking;

    /// <summary>
    /// 每小时间隔时间
    /// </summary>
    public int MaxTime = 30, MinTime = 60;

    private enum DogState
    {
        Sit,
        Walk,
        Run,
        Sleep,
        Idle
    }

    private void Update()
    {
        extraRotation();
        // Being within 0.1 units counts as arrived; the dog is snapped exactly onto the
        // destination before the arrival behaviour starts.
        if (isWorking && !isStop && Vector3.Distance(transform.position,nav.destination) <= 0.1f)
        {
            nav.isStopped = true;
            transform.position = nav.destination;
            ArriveEvent();
        }
    }

    protected override void Init()
    {
        anim = GetComponent<Animator>();
        nav = GetComponent<NavMeshAgent>();
    }

    public override void StartAI()
    {
        // Works for progress 121 to 133 or 139 and up: 125 starts wandering, while 136 sends the
        // dog to (0,0,100). The isWorking check stops a second call from restarting the loop.
        if (!isWorking && ((ClientCore.GameRecord.User.progressPlot > 120 && ClientCore.GameRecord.User.progressPlot < 134) || ClientCore.GameRecord.User.progressPlot >= 139))
        {
            isWorking = true;
            SetNowPositions();
            if (!nav.enabled)
            {
                nav.enabled = true;
            }
            SetDestination();
        } else
        {
            transform.position = new Vector3(0, 0, 100);
        }
    }

    public override void StopAI()
    {
        if (isWorking)
        {
            isWorking = false;
            if (nav.enabled)
            {
                nav.isStopped = true;
                nav.enabled = false;
            }
            SetDogAnim(DogState.Idle);
            StopAllCoroutines();
            // Only progress 134 to 138 hides the dog on stop, which matches the gap where StartAI
            // does not run it.
            if (ClientCore.GameRecord.User.progressPlot >= 134 && ClientCore.GameRecord.User.progressPlot < 139)
            {
                transform.position = new Vector3(0, 0, 100);
            }
        }
    }

    private void SetDestination()
    {
        nav.isStopped = false;
        nav.SetDestination(NowPositions[GetIndex()]);
        // Random.Range with int bounds excludes the maximum, so a is 0 or 1: walk at 0.8 or run at
        // 2.
        int a = UnityEngine.Random.Range(0, 2);
        if (a == 0)
        {
            SetDogAnim(DogState.Walk);
            nav.speed = 0.8f;
        } else
        {
            SetDogAnim(DogState.Run);
            nav.speed = 2f;
        }
        isStop = false;
    }

    private void ArriveEvent()
    {
        int number = UnityEngine.Random.Range(0, 2);
        // Gives a yaw from 0 to 360 inclusive, since the int maximum 361 is excluded.
        int angle = UnityEngine.Random.Range(0, 361);

        if (number == 0)
        {
            RotateTo(new Vector3(0, angle, 0), 0.4f, () => { SetDogAnim(DogState.Sit); });
        }
        else
        {
            RotateTo(new Vector3(0, angle, 0), 0.3f, () => {
                SetDogAnim(DogState.Sleep);
            });
        }
        isStop = true;

        int time = UnityEngine.Random.Range(MinTime, MaxTime);
        // This coroutine is ended by StopAI's StopAllCoroutines, which breaks the wander loop.
        StartCoroutine(wait(time, SetDestination));
    }

    private int GetIndex()
    {
        int number = 0;

        // Redraws until the chosen point is at least 0.2 units from the dog, so it never picks the
        // point it stands on. The loop has no other exit, so at least one point must lie farther
        // away.
        do
        {
            number = UnityEngine.Random.Range(0, NowPositions.Length);
        } while (Vector3.Distance(transform.position, NowPositions[number]) < 0.2f);

        return number;
    }

    private void SetDogAnim(DogState state)
    {
        // Idle, and any state not listed in the switch, keeps this default value.
        int _value = 40;

        switch (state)
        {
            case DogState.Sit:
                _value = 6;
                break;
            case DogState.Walk:
                _value = 8;
                break;
            case DogState.Run:
                _value = 5;
                break;
            case DogState.Sleep:
                _value = 7;
                break;
        }

        anim.SetInteger("MalamuteInt", _value);
    }

    private void SetNowPositions()
    {
        // Progress 121 to 138 uses FrenchPos and 139 and up uses SimplePos; other values leave
        // NowPositions unchanged.
        if (ClientCore.GameRecord.User.progressPlot > 120 && ClientCore.GameRecord.User.progressPlot < 139)
        {
            NowPositions = FrenchPos;
        } else if (ClientCore.GameRecord.User.progressPlot >= 139)
        {
            NowPositions = SimplePos;
        }
    }
}
