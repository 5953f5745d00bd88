/*
 * Each frame, compares the safe rect with the last one applied and, when it changes, anchors this
 * panel to it as fractions of the screen.
 */
using UnityEngine;

public class SafeAreaPanel : MonoBehaviour {

    private RectTransform _panel;
    private Rect lastSafeArea = new Rect(0f, 0f, 0f, 0f);

	// Use this for initialization
	void Start ()
    {
        _panel = GetComponent<RectTransform>();
	}

	// Update is called once per frame
	void Update ()
    {
        Rect safeArea = GetSafeArea();

        if(safeArea != lastSafeArea) ApplySafeArea(safeArea);
    }
    //设置安全区域
    void ApplySafeArea(Rect area)
    {
        var anchorMin = area.position;
        var anchorMax = area.position + area.size;

        // Converts pixels to anchor fractions: on a 1080 by 1920 screen, a rect at (0, 60) of size
        // 1080 by 1800 gives anchors (0, 0.03125) to (1, 0.96875).
        anchorMin.x /= Screen.width;
        anchorMin.y /= Screen.height;
        anchorMax.x /= Screen.width;
        anchorMax.y /= Screen.height;
        _panel.anchorMin = anchorMin;
        _panel.anchorMax = anchorMax;

        lastSafeArea = area;
    }


    //获取安全区
    Rect GetSafeArea()
    {
        // This is always the full screen, so the anchors end up at (0, 0) and (1, 1).
        float l = 0;
        float b = 0;
        float r = Screen.width;
        float t = Screen.height;

        return new Rect(l, b, r, t);


    }


}
