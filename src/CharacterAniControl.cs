/*
 * Drives one character through an ordered list of waypoints: each point either belongs to a
 * walking stretch or is a stop where an idle animation plays and prefabs may be created. Start
 * resets handleIndex and calls LogicCenter, which picks walk or playAni for the point whose
 * PointIndex equals handleIndex. Update watches animator layer 0 and, once a stop's animation has
 * finished, calls LogicCenter again. The character's GameObject is destroyed once handleIndex
 * passes the last point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ClientCore;

//角色动画管理类
public class CharacterAniControl : MonoBehaviour
{
    #region 可拖动参数
    //以下参数在角色的代码初始化中，先不要删除
    [HideInInspector] public bool isRuning; //生命的开关

    [HideInInspector] public float moveSpeed; //角色移动速度
    [HideInInspector] public string modelPath; //模型文件路径
    [HideInInspector] public string modelPrefab; //模型名称
    [HideInInspector] public int moveType; //0瞬移，1平滑移动
    [HideInInspector] public int modelType; //角色的种类，0常规，1龙，2其他
    [HideInInspector] public int modleName; //前进方向的角色模型，0二维，1三维
    [HideInInspector] public int modelAni; //角色原地动画，0眨眼，1甩头
    [HideInInspector] public bool showPoint; //角色运行时是否显示路径点
    [HideInInspector] public int curPlace; //角色所属的区域
    [HideInInspector] public int curPoint; //角色所属的区域内点的标识
    [HideInInspector] public Vector3 showPos;

    [HideInInspector] public string GoName = string.Empty; //动态生成的FX_M_3018之类的预制体上游戏物件的路径
    [HideInInspector] public int lastPlace = -1; //上一次经过的点是哪个区域的
    [HideInInspector] public int lastPoint = -1; //上一次经过的点区域内标识
    [HideInInspector] public bool isPassPoint = true; //是否根据播放动画的设置过点（为了方便给二级点拉动画）


    [HideInInspector] public int pointIndex; //停留的片段阶段性的动作
    public List<AniPointItem> AllPoints = new List<AniPointItem>(); //存放位置
    [HideInInspector] public bool activeOthers; //阶段性的动作是否触发其他物件
    [HideInInspector] public List<ActiveItem> AllActive = new List<ActiveItem>(); //阶段性动作触发其他物件的名称
    [HideInInspector] public bool activeCreate; // 需要创建吗？
    [HideInInspector] public string activeName = string.Empty; //创建或激活的游戏物件的名称
    [HideInInspector] public int activeAniType; //激活物件所播动画的类型
    [HideInInspector] public int modelRotation; //角色所处点的朝向

    #endregion

    #region 自定义参数

    /// <summary>
    /// Idle clips a stop picks from at random; the point's own AniName only decides whether any of
    /// them plays.
    /// </summary>
    string[] aniArr = new string[] { "wave_01", "wave_02", "sit_01", "sit_02", "sit_03", "stand_01", "stand_02" };
    AnimatorStateInfo stateInfo; //动画状态机
    Animator animator; //动画控制组件
    bool isPlaying;
    int handleIndex;

    #endregion

    #region 主要功能

    //角色动画生命的开始
    void Start()
    {
        isRuning = true;
        animator = GetComponent<Animator>();

        // With no points nothing is scheduled, so the character keeps its current state and is
        // never destroyed by this script.
        if (AllPoints.Count > 0)
        {
            handleIndex = 0;
            LogicCenter();
        }
    }

    //角色动作逻辑的中枢
    void LogicCenter()
    {
        // handleIndex is compared with the list count while points are looked up by PointIndex, so
        // PointIndex values are expected to run 0..Count-1.
        if (handleIndex >= AllPoints.Count)
        {
            Destroy(transform.gameObject); //执行完毕后销毁角色

            return;
        }

        AniPointItem curPoint = getPointByIndex(handleIndex);

        //移动
        if (curPoint.WalkPass)
        {
            walk();
        }
        //动作
        else
        {
            playAni();
        }
    }

    //更新中监听动画状态
    void Update()
    {
        stateInfo = animator.GetCurrentAnimatorStateInfo(0);

        // isPlaying is set only by playAni, so walking never advances the sequence through this
        // check; normalizedTime reaching 1 means the current state has played once through.
        if (isPlaying && stateInfo.normalizedTime >= 1)
        {
            isPlaying = false;
            LogicCenter();
        }
    }

    //角色移动
    private void walk()
    {
        // Gathers the positions from handleIndex up to and including the first non-walk point,
        // which becomes the next stop. Example: points 0 and 1 walk and point 2 does not, so
        // positions 0, 1 and 2 are collected and handleIndex becomes 2. If every remaining point
        // walks, handleIndex does not change.
        List<Vector3> walkPointPos = new List<Vector3>();
        for (int i = handleIndex; i < AllPoints.Count; i++)
        {
            var tempPoint = getPointByIndex(i);

            if (tempPoint.WalkPass)
            {
                walkPointPos.Add(tempPoint.PointPos);
            }
            else
            {
                walkPointPos.Add(tempPoint.PointPos);

                handleIndex = i;
                break;
            }
        }

        animator.Play("walk");
    }

    //角色移动结束
    private void MoveEnd()
    {
        // The rotation coroutine waits 0.1 s, so LogicCenter has already moved on before the model
        // turns.
        StartCoroutine(RotationModel());
        LogicCenter();
    }

    //旋转角色模型
    IEnumerator RotationModel()
    {
        yield return new WaitForSeconds(0.1f);
        // Always uses the last point in the list, not the current one.
        AniPointItem curPoint = getPointByIndex(AllPoints.Count - 1);
        transform.rotation = Quaternion.Euler(0, curPoint.ModelRotation, 0);
    }

    //角色原地播放动画
    private void playAni()
    {
        AniPointItem curPoint = getPointByIndex(handleIndex);

        // AniPointItem.AniName acts only as an on/off flag here.
        if (!curPoint.AniName.Equals(string.Empty))
            animator.Play(aniArr[ClientCore.ToolsFunctions.GetRandom(0, aniArr.Length - 1)]);

        if (curPoint.ActiveID.Count > 0)
        {
            for (int i = 0; i < curPoint.ActiveID.Count; i++)
            {
                // Only items marked NeedCreat load a prefab from Resources/Prefabs/CharacterAni/
                // named by their ActiveID.
                if (curPoint.ActiveID[i].NeedCreat)
                {
                    GameObject prefab = Resources.Load("Prefabs/CharacterAni/" + curPoint.ActiveID[i].ActiveID) as GameObject;
                    var go = Instantiate(prefab);
                }
            }
        }

        // Advancing before the animation ends means Update's next LogicCenter call handles the
        // following point.
        handleIndex++;
        isPlaying = true;
    }

    #endregion

    #region 坐标设置

    //获取当前点
    AniPointItem getPointByIndex(int _index)
    {
        // Linear search by PointIndex; returns null when no point carries that index.
        for (int i = 0; i < AllPoints.Count; i++)
        {
            if (AllPoints[i].PointIndex == _index)
            {
                return AllPoints[i];
            }
        }

        return null;
    }

    #endregion

    #region 生命结束

    /// <summary>
    /// Having no parameters, it is not the method LogicCenter reaches with a GameObject argument;
    /// that call resolves to Unity's Object.Destroy. This one only clears isRuning.
    /// </summary>
    private void Destroy()
    {
        isRuning = false;
    }

    #endregion

    #region 数据类

    [System.Serializable]
    public class AniPointItem
    {
        public int PointIndex;
        public string AniName;
        public Vector3 PointPos;
        public bool WalkPass;
        public int ModelRotation;
        public List<ActiveItem> ActiveID;
    }

    [System.Serializable]
    public class ActiveItem
    {
        public string ActiveID;
        public bool NeedCreat;
        public int AniID;
    }

    #endregion
}
