/*
 * A clickable coin marker that tracks a world point on screen and, when collected, flies pooled
 * coin effects to the main panel's gold icon. OnShow stores the world point, and SetPos reprojects
 * it through the scene camera on show and in every Update. FlyGold closes the window and starts
 * four coins at staggered times, and each coin is despawned when its flight ends.
 */
using ClientCore;
using UnityEngine;
using UnityEngine.UI;

public class UIResGoldClick : BaseWindow
{
    public Image Pic;
    public Button ClickBtn;
    RectTransform rectTran;
    Vector3 screenPos;
    Vector3 Pos;
    Camera mainCamera;
    protected override void OnCreated()
    {
        base.OnCreated();
        lockCamera = false;
        rectTran = transform.GetComponent<RectTransform>();
       
        mainCamera = GameObject.FindGameObjectWithTag("SceneCamera").GetComponent<Camera>();
    }

    protected override void OnShow(params object[] param)
    {
        base.OnShow(param);
        ClickBtn.enabled = true;
        // param[0] must be a boxed Vector3; an empty array or a value of another type throws here.
        Pos = (Vector3)param[0];
        SetPos();
    }

    void Update()
    {
        SetPos();
    }

    private void SetPos()
    {
        if (mainCamera != null)
        {
            screenPos = mainCamera.WorldToScreenPoint(Pos);
            // Screen pixels are divided by the UI scale factor to get canvas units, e.g. x = 540
            // with a scale factor of 1.5 gives 360.
            rectTran.anchoredPosition = new Vector2(screenPos.x * 1 / UIManager.instance.scaleFactor, screenPos.y * 1 / UIManager.instance.scaleFactor);
        }
    }

    public void FlyGold()
    {
        Close();
        ClickBtn.enabled = false;
        for (int i = 0; i < 4; i++)
        {
            float dTime = 0.03f * i;
            // A zero-length tween serves only as a timer: with delay dTime = 0, 0.03, 0.06 and
            // 0.09 s for i = 0..3, the coins spawn one after another.
            LeanTween.moveZ(MainPanelControl.instance.GoldImage.gameObject, 0, 0).setOnComplete(() =>
            {
                GameObject obj = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("E_Gold_Fly", PREFAB_TYPE.EFFECT, 1);
                foreach (Transform child in obj.transform)
                {
                    child.gameObject.SetActive(true);;
                }
                obj.transform.position = transform.position;
                obj.transform.SetParent(MainPanelControl.instance.GoldImage.transform.parent);
                Fly(obj.gameObject, obj.transform.position, MainPanelControl.instance.GoldImage.transform.position);
            }).delay = dTime;
        }
    }

    private void Fly(GameObject obj, Vector3 from, Vector3 to)
    {
        // The two control points lie Constants.gapoffest below the start height, so the cubic
        // Bezier from start to icon first dips below the start.
        Vector3 cpPos0 = new Vector3(to.x, from.y - Constants.gapoffest, 0);
        Vector3 cpPos1 = new Vector3(from.x, from.y - Constants.gapoffest, 0);
        Vector3[] path = { from, cpPos0, cpPos1, to };
        LTBezierPath ltPath = new LTBezierPath(path);
        float time = 1.0f;
        LeanTween.move(obj, ltPath, time).setOnComplete(() =>
        {
            TSingleton<PrefabPoolManager>.Singleton.DespawnObject(obj, PREFAB_TYPE.EFFECT);
        }).setEase(LeanTweenType.easeInOutSine);
    }
}
