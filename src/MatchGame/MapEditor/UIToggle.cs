/*
 * Wraps a MapEditor UIToggle prefab and exposes its checked state, change listener and toggle
 * group, plus the title shown on its "Label" child.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MatchGame.MapEditor
{
	public class UIToggle : UIBase
	{
		public UIToggle(string text, int fontsize, Vector2 size, Vector3 position, Vector2 anchorMin, Vector2 anchorMax, Transform parent)
		{
			this.initUI("MapEditor", "UIToggle");
			this.setParent(parent);
			this.setSizeDelta(size);
			this.setPosition(position);
			this.setAnchorMin(anchorMin);
			this.setAnchorMax(anchorMax);
			this.setScale(new Vector3(1f, 1f, 1f));
			this.setTitleFontSize(fontsize);
			this.setTitle(text);
		}

		public void addOnValueChangedListener(UnityAction<bool> func)
		{
			// Listeners are added without removing earlier ones.
			this.getToggle().onValueChanged.AddListener(func);
		}

		public Text getText()
		{
			return this.getTransform().Find("Label").gameObject.GetComponent<Text>();
		}

		public Toggle getToggle()
		{
			return this.getTransform().GetComponent<Toggle>();
		}

		public bool isChecked()
		{
			// isOn is read when this is called, so the digital popup gets the state at the moment
			// its confirm button is pressed.
			return this.getToggle().isOn;
		}

		public void setChecked(bool check)
		{
			this.getToggle().isOn = check;
		}

		public void setTitle(string text)
		{
			this.getText().text = text;
		}

		public void setTitleFontSize(int size)
		{
			this.getText().fontSize = size;
		}

		public void setToggleGroup(ToggleGroup group)
		{
			// Toggles in one ToggleGroup let Unity keep only one of them on at a time.
			this.getToggle().group = group;
		}
	}
}
