/*
 * A clickable board-cell widget built from the MapEditor "UIBoardBlock" prefab. It exposes the
 * Image color and enabled flag, a child "Text" label and click events. setSprite looks for a local
 * MapEditor prefab first, then the element asset bundle, and shows the sprite of the first
 * SpriteRenderer inside it.
 */
using ClientCore;
using Loxodon.Framework.Bundles;
using Loxodon.Framework.Contexts;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MatchGame.MapEditor {
    public class UIBoardBlock : UIBase {
        public UIBoardBlock(Vector2 size,Vector3 position,Vector2 anchorMin,Vector2 anchorMax,Transform parent) {
            initUI("MapEditor","UIBoardBlock");
            setParent(parent);
            setSizeDelta(size);
            setPosition(position);
            setAnchorMin(anchorMin);
            setAnchorMax(anchorMax);
            setScale(new Vector3(1,1,1));
        }

        public void addOnClickListener(UnityAction func) {
            gameObject.GetComponent<Button>().onClick.AddListener(func);
        }
        public Color getColor() {
            return gameObject.GetComponent<Image>().color;
        }
        /// <summary>
        /// Reports the Image component's enabled flag, not whether the GameObject is active.
        /// </summary>
        public bool getEnable() {
            return gameObject.GetComponent<Image>().enabled;
        }
        /// <summary>
        /// Expects a child named "Text"; if it is missing, Find returns null and getTextComponent
        /// throws.
        /// </summary>
        public Transform getText() {
            return getTransform().Find("Text");
        }
        public Text getTextComponent() {
            return getText().GetComponent<Text>();
        }
        public void setColor(Color color) {
            gameObject.GetComponent<Image>().color = color;
        }

        public void setEnable(bool enable) {
            gameObject.GetComponent<Image>().enabled = enable;
        }
        public void setSprite(string name) {
			// Local MapEditor prefabs take priority; the bundle is queried only when the local
			// load returns null.
			GameObject prefab = TSingleton<RPrefab>.Singleton.Load("Prefabs/MapEditor", name);

			if (prefab == null) {
				AssetBundleManager manager = Context .GetApplicationContext ().GetService<AssetBundleManager> ();

				var bundle = manager.GetBundle ("piece/prefabs/element");
				prefab = bundle.LoadAsset<GameObject>("02.Piece/Prefabs/Element/" + name + ".prefab");
			}

			// When neither source resolves, the sprite is cleared so the cell shows no icon.
			if (prefab != null)
				gameObject.GetComponent<Image> ().sprite = prefab.GetComponentInChildren<SpriteRenderer> ().sprite;
			else
				gameObject.GetComponent<Image> ().sprite = null;
        }
        public void setText(string text) {
            getTextComponent().text = text;
        }
    }
}
