/*
 * Fills an activity entry from the activity table by type and makes its button open the ActiveHint
 * popup.
 */
using ClientCore;
using UnityEngine;
using UnityEngine.UI;

public class DramaActivityItem : MonoBehaviour
{
	public Image ActivityIcon;

	public Text Introduce;

	public Button ShowActivity;

	private ACTIVITY_TYPE activityType;

	private TableActivity data;

	private string spritePath = "Prefabs/Panel/Activity/";

	public void setInfo(ACTIVITY_TYPE type)
	{
		activityType = type;
		if (activityType == ACTIVITY_TYPE.GOURMET)
		{
			data = TSingleton<TableDB>.Singleton.ActivityTable[8];
		}
		if (activityType == ACTIVITY_TYPE.JUICE)
		{
			data = TSingleton<TableDB>.Singleton.ActivityTable[9];
		}
		Introduce.text = data.m_ActivityName;
		setOnclick();
	}

	public void setOnclick()
	{
		// The popup receives activityType as read at click time, and the "Drama" window is then
		// destroyed.
		ShowActivity.onClick.AddListener(delegate
		{
			TSingleton<UIManager>.Singleton.ShowWindow("ActiveHint", new object[]
			{
				activityType
			}, UILayer.Popup, null, false);
			TSingleton<UIManager>.Singleton.DestroyWindow("Drama", false);
		});
	}

	private enum activitySprite
	{
		activity_meishijie = 1,
		activity_guozhijie = 2
	}
}
