/*
 * Places this window, without camera lock, at a screen point passed on show.
 */
using UnityEngine;
using ClientCore;

public class UIDialogEllipsis : BaseWindow {

	RectTransform rectTran;
	Vector2 ancPos;

	protected override void OnCreated()
	{
		base.OnCreated ();

		lockCamera = false;

		rectTran = transform.GetComponent<RectTransform> ();
	}

	protected override void OnShow (object[] param)
	{
		base.OnShow (param);
		if (param.Length > 0) {
			// Offsets the point by -10 and -30, then divides by scaleFactor; (210, 330) at scale 2
			// becomes (100, 150).
			ancPos.x = (((Vector3)param[0]).x - 10.0f) / UIManager.instance.scaleFactor;
			ancPos.y = (((Vector3)param[0]).y - 30.0f) / UIManager.instance.scaleFactor;
			rectTran.anchoredPosition = ancPos;
		}
	}
}
