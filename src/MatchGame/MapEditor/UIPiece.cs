/*
 * Palette button for one piece: a MapEditor UIPiece prefab with a label child "Text" and a
 * highlight child "Selected". Its name is also the key for loading its sprite.
 */
using ClientCore;
using Loxodon.Framework.Bundles;
using Loxodon.Framework.Contexts;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MatchGame.MapEditor
{
	public class UIPiece : UIBase
	{
		public int id;

		public int layer;

		public string name;

		public UIPiece(string name, Vector2 size, Vector3 position, Vector2 anchorMin, Vector2 anchorMax, Transform parent)
		{
			this.initUI("MapEditor", "UIPiece");
			this.name = name;
			this.setParent(parent);
			this.setSizeDelta(size);
			this.setSelectImageSize(size);
			this.setPosition(position);
			this.setAnchorMin(anchorMin);
			this.setAnchorMax(anchorMax);
			this.setScale(new Vector3(1f, 1f, 1f));
			this.setTextSize(size);
		}

		public void addOnClickListener(UnityAction func)
		{
			// Listeners pile up here, unlike UIButton, which clears them first.
			this.gameObject.GetComponent<Button>().onClick.AddListener(func);
		}

		public Transform getSelectedImage()
		{
			return this.getTransform().Find("Selected");
		}

		public Image getSelectedImageComponent()
		{
			return this.getSelectedImage().GetComponent<Image>();
		}

		public string getText()
		{
			return this.getTextComponent().text;
		}

		public Text getTextComponent()
		{
			return this.getTextObject().GetComponent<Text>();
		}

		public Transform getTextObject()
		{
			return this.getTransform().Find("Text");
		}

		public void setSelected(bool select)
		{
			// Selection only shows or hides the image on the "Selected" child.
			this.getSelectedImageComponent().enabled = select;
		}

		public void setSelectImageSize(Vector2 size)
		{
			this.getSelectedImage().gameObject.GetComponent<RectTransform>().sizeDelta = size;
		}

		public void setSprite()
		{
			// Looks first in the "piece/prefabs/element" bundle, then falls back to the MapEditor
			// prefab folder. The image takes the sprite of the first SpriteRenderer in the
			// prefab's children, and stays unchanged when neither source returns a prefab.
			AssetBundleManager service = Context.GetApplicationContext().GetService<AssetBundleManager>();
			IBundle bundle = service.GetBundle("piece/prefabs/element");
			GameObject gameObject = bundle.LoadAsset<GameObject>("02.Piece/Prefabs/Element/" + this.name + ".prefab");
			if (gameObject == null)
			{
				gameObject = TSingleton<RPrefab>.Singleton.Load("Prefabs/MapEditor", this.name);
			}
			if (gameObject != null)
			{
				this.gameObject.GetComponent<Image>().sprite = gameObject.GetComponentInChildren<SpriteRenderer>().sprite;
			}
		}

		public void setText(string text)
		{
			this.getTextComponent().text = text;
		}

		public void setTextSize(Vector2 size)
		{
			this.getTextObject().gameObject.GetComponent<RectTransform>().sizeDelta = size;
		}
	}
}
