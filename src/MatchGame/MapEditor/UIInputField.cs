/*
 * Wraps a MapEditor UIInputField prefab that has a title label and an input box, each sized
 * separately at creation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MatchGame.MapEditor
{
	public class UIInputField : UIBase
	{
		public UIInputField(string title, Vector2 titleSize, Vector2 inputSize, Vector3 position, Vector2 anchorMin, Vector2 anchorMax, Transform parent)
		{
			this.initUI("MapEditor", "UIInputField");
			this.setParent(parent);
			this.setTitleText(title);
			this.setTitleSize(titleSize);
			this.setInputFieldSize(inputSize);
			this.setPosition(position);
			this.setAnchorMin(anchorMin);
			this.setAnchorMax(anchorMax);
			this.setScale(new Vector3(1f, 1f, 1f));
		}

		public InputField getInputFieldComponent()
		{
			return this.gameObject.GetComponent<InputField>();
		}

		/// <summary>
		/// Reads the Text component on the child named "Text" under the root, while setText writes
		/// the InputField's own text property.
		/// </summary>
		public string getText()
		{
			return this.getTransform().Find("Text").gameObject.GetComponent<Text>().text;
		}

		public Text getTitleComponent()
		{
			// The title label is the child named "Title"; its size and text are both set through
			// this component.
			return this.getTransform().Find("Title").gameObject.GetComponent<Text>();
		}

		public void setInputFieldSize(Vector2 size)
		{
			this.getInputFieldComponent().GetComponent<RectTransform>().sizeDelta = size;
		}

		public void setText(string text)
		{
			this.gameObject.GetComponent<InputField>().text = text;
		}

		public void setTitleSize(Vector2 size)
		{
			this.getTitleComponent().GetComponent<RectTransform>().sizeDelta = size;
		}

		public void setTitleText(string text)
		{
			this.getTitleComponent().text = text;
		}
	}
}
