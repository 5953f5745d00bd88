/*
 * Each frame, pins a dialog box to a character's on-screen position and hides the box once the
 * character leaves the screen. It also raycasts mouse presses that miss the UI against scene
 * colliders. A timed coroutine closes the box and sets the character's Animator State to 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MainCharacter : MonoBehaviour
{

    //加载摄像机
    public Camera myCamera;
    //加载主角
    public Transform myHero;
    //加载对话框

    public RectTransform recTransform;

    //加载对话框的offset
    float xOffset = 400f;
    /// <summary>
    /// Offsets are in screen pixels and are added to the hero's screen point: a hero at (100, 300)
    /// puts the box at (500, 500).
    /// </summary>
    float yOffset = 200f;

    //加载Text
    Text SpeakText;

    //加载第几条语句
    int speakNum;

    bool isRan = true;

    // Use this for initialization
    void Start()
    {
        //获得对话框的Text
        SpeakText = recTransform.transform.Find("SpeakText").GetComponent<Text>();


    }

    // Update is called once per frame
    void Update()
    {

        //获得主角在屏幕上的位置
        Vector2 screenPoint = myCamera.WorldToScreenPoint(myHero.position);

        recTransform.position = screenPoint + new Vector2(xOffset, yOffset);

        //如果主角不在视野范围之内就不显示他的对话框
        if (screenPoint.x > Screen.width || screenPoint.x < 0 || screenPoint.y > Screen.height || screenPoint.y < 0)
        {

            recTransform.gameObject.SetActive(false);

        }





        if (Input.GetMouseButton(0))
        {
            //得到射线
            Ray myRay = myCamera.ScreenPointToRay(Input.mousePosition);
            // 检测射线是否接触到某个物体
            RaycastHit hitInfo;

            // Skips the scene raycast when the press is over UI, so a press on a button does not
            // also reach the models behind it.
            if (IsPointerOverGameObject() == false)
            {

                if (Physics.Raycast(myRay, out hitInfo))
                {
                    if (hitInfo.collider.gameObject.tag == "Person")
                    {

                    }
                }

            }



        }
    }

    //对话时间
    IEnumerator wait()
    {
        yield return new WaitForSeconds(2.0f);
        recTransform.gameObject.SetActive(false);
        isRan = true;
        myHero.GetComponent<Animator>().SetInteger("State", 1);

    }

    /**   判断是否点击UI上 **/
    public static bool IsPointerOverGameObject()
    {
        //检测是否触摸UI
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.pressPosition = Input.mousePosition;
        eventData.position = Input.mousePosition;
        List<RaycastResult> list = new List<RaycastResult>();
        // Collects hits from every raycaster in the current EventSystem at the mouse position; one
        // or more hits means the pointer is over UI.
        EventSystem.current.RaycastAll(eventData, list);
        return list.Count > 0;
    }

}
