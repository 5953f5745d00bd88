/*
 * An image widget built from the MapEditor "UIImage" prefab. Visibility toggles the whole
 * GameObject rather than only the Image. setSprite checks the element asset bundle first and falls
 * back to the local MapEditor prefab. If neither source has the prefab, the current sprite is
 * kept.
 */
using ClientCore;
using Loxodon.Framework.Bundles;
using Loxodon.Framework.Contexts;
using UnityEngine;
using UnityEngine.UI;

namespace MatchGame.MapEditor {
    public class UIImage : UIBase {
        public UIImage(Color color,Vector2 size,Vector3 position,Vector2 anchorMin,Vector2 anchorMax,Transform parent) {
            initUI("MapEditor","UIImage");
            setParent(parent);
            setColor(color);
            setSizeDelta(size);
            setPosition(position);
            setAnchorMin(anchorMin);
            setAnchorMax(anchorMax);
            setScale(new Vector3(1,1,1));
        }
        /// <summary>
        /// activeSelf reports only this object's own flag, not whether its parents are active.
        /// </summary>
        public bool getEnabled() {
            return gameObject.activeSelf;
        }
        public void setColor(Color color) {
            gameObject.GetComponent<Image>().color = color;
        }
        public void setEnabled(bool enable) {
            gameObject.SetActive(enable);
        }

        public void SetNativeSize() {
            gameObject.GetComponent<Image>().SetNativeSize();
        }
        public void setSprite(string name) {

            AssetBundleManager manager = Context.GetApplicationContext ().GetService<AssetBundleManager>();

            var bundle = manager.GetBundle("piece/prefabs/element");

            // For name "blue" the asset path is "02.Piece/Prefabs/Element/blue.prefab".
            GameObject prefab = bundle.LoadAsset<GameObject>("02.Piece/Prefabs/Element/" + name + ".prefab");

            if (prefab == null)
                prefab = TSingleton<RPrefab>.Singleton.Load("Prefabs/MapEditor", name);

            if (null != prefab) {
                gameObject.GetComponent<Image>().sprite = prefab.GetComponentInChildren<SpriteRenderer>().sprite;
            }
        }
    }
}
