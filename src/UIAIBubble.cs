/*
 * Window that shows a text bubble at a position passed in when it opens.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAIBubble : BaseWindow {

    public Text bgText;
    public Text showText;

    private RectTransform rectTran;
    private Vector2 ancPos;

    protected override void OnCreated()
    {
        base.OnCreated();
        // Opening this bubble does not lock the camera.
        lockCamera = false;
        rectTran = transform.GetComponent<RectTransform>();
    }

    protected override void OnShow(object[] param)
    {
        base.OnShow(param);
        // param[1] is a Vector3 divided by the UI scale factor, with x then shifted 50 units
        // right; (300, 200) at scale 2 becomes (200, 100).
        ancPos = new Vector2((((Vector3)param[1]).x) / ClientCore.UIManager.instance.scaleFactor + 50, ((Vector3)param[1]).y / ClientCore.UIManager.instance.scaleFactor);
        rectTran.anchoredPosition = ancPos;

        ShowMes(param[0].ToString());
    }

    private void ShowMes(string str)
    {
        bgText.gameObject.SetActive(true);
        // Both texts receive the same string.
        bgText.text = showText.text = str;
    }
}
