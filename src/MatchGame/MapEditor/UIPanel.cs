/*
 * Editor panel from the MapEditor/UIPanel prefab. The constructor sets the parent before the
 * position and scale, so both are relative to the new parent.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MatchGame.MapEditor
{
	public class UIPanel: UIBase
	{
		public UIPanel (Vector2 size, Vector3 position, Transform parent)
		{
			initUI ("MapEditor", "UIPanel");
			setSizeDelta (size);
			setParent (parent);
			setPosition (position);
			setScale (new Vector3 (1, 1, 1));
		}
		public void setEnable(bool enable)
		{
			this.gameObject.SetActive (enable);
		}
	}
}
