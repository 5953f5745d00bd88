/*
 * A text label from the MapEditor "UIText" prefab whose shown text is the stored prefix followed
 * by the text given to setText.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MatchGame.MapEditor {
    public class UIText : UIBase {
        /// <summary>
        /// Empty until setPrefix is called; changing the prefix does not redraw the label, so the
        /// new prefix appears only on the next setText.
        /// </summary>
        string prefix = string.Empty;
        public UIText(string text,int fontSize,Vector2 size,Vector3 position,Vector2 anchorMin,Vector2 anchorMax,Transform parent) {
            initUI("MapEditor","UIText");
            setParent(parent);
            setText(text);
            setFontSize(fontSize);
            setSizeDelta(size);
            setPosition(position);
            setAnchorMin(anchorMin);
            setAnchorMax(anchorMax);
            setScale(new Vector3(1,1,1));
        }

        public void setFontSize(int size) {
            gameObject.GetComponent<Text>().fontSize = size;
        }

        public void setPrefix(string prefix) {
            this.prefix = prefix;
        }

        public void setText(string text) {
            gameObject.GetComponent<Text>().text = prefix+text;
        }
    }
}
