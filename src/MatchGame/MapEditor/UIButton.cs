/*
 * Wraps a MapEditor UIButton prefab and exposes its click event and label. Creation sets the
 * parent, label, size, position, anchors and unit scale.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MatchGame.MapEditor
{
	public class UIButton : UIBase
	{
		public UIButton(string text, Vector2 size, Vector3 position, Vector2 anchorMin, Vector2 anchorMax, Transform parent)
		{
			this.initUI("MapEditor", "UIButton");
			this.setParent(parent);
			this.setText(text);
			this.setSizeDelta(size);
			this.setPosition(position);
			this.setAnchorMin(anchorMin);
			this.setAnchorMax(anchorMax);
			this.setScale(new Vector3(1f, 1f, 1f));
		}

		public void addOnClickListener(UnityAction func)
		{
			// Earlier listeners are removed, so each button runs only the last function added.
			this.gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
			this.gameObject.GetComponent<Button>().onClick.AddListener(func);
		}

		public string getText()
		{
			// The label lives on a child named "Text".
			return this.getTransform().Find("Text").GetComponent<Text>().text;
		}

		public void setEnable(bool enable)
		{
			this.gameObject.SetActive(enable);
		}

		public void setText(string text)
		{
			this.getTransform().Find("Text").GetComponent<Text>().text = text;
		}
	}
}
