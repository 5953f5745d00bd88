/*
 * Shows one dish entry. A locked dish gets a grey icon, the locked background and a placeholder
 * name. An unlocked dish gets its sprite from the asset bundle manager and its real name.
 */
using ClientCore;
using Loxodon.Framework.Contexts;
using UnityEngine;
using UnityEngine.UI;

public class Fooditem : MonoBehaviour {
        public Text foodname;
        public Image foodimg;
        public int foodid;
        public Image ufoodimg;
        public GameObject choiceBg;
        public GameObject uChoicBg;

        public void InitFooditem(TableFoods item, bool islock)
        {
            foodid = item.m_ID;
            if (islock)
            {
                foodimg.color = Color.grey;
                choiceBg.SetActive(false);
                uChoicBg.SetActive(true);
                foodname.text = "New cuisine";
            }
            else
            {
                foodimg.color = Color.white;
                choiceBg.SetActive(true);
                uChoicBg.SetActive(false);
                AssetBundleManager asset = Context.GetApplicationContext().GetService<AssetBundleManager>();
                // The sprite is looked up in the ui/sprites/food bundle by the table's picture
                // name plus ".png"; the locked branch keeps whatever sprite the icon already had.
                Sprite sp = asset.LoadSprite("ui/sprites/food", item.m_PictureName + ".png");

                foodimg.sprite = sp;
                foodname.text = item.m_FoodName;
            }
        }
}
