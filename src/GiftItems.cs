/*
 * Holds the UI references for one gift package card: item icons, count labels, the buy button and
 * price texts, plus the GoodsId of the package shown.
 */
using ClientCore;
using UnityEngine;
using UnityEngine.UI;

public class GiftItems : MonoBehaviour {

    public Image gold;
    public Image goldImage;
    public Text goldCount;
    public Image zhadanImage;
    public Text zhadanCount;
    public Image rainbowImage;
    public Text rainbowCount;
    public Image zhayaoImage;
    public Text zhayaoCount;
    public Image hammerImage;
    public Text hammerCount;
    public Image bigHammarImage;
    public Text bigHammerCount;
    public Image wuxianImage;
    public Text wuxianCount;
    public Button BuyButton;
    public Text PackagePrice;
    public Text sale;

    /// <summary>
    /// Assigned from code, for example by UIBeginnerGift, rather than in the Inspector.
    /// </summary>
    [HideInInspector]
    public int GoodsId;

    /// <summary>
    /// Hides the six item icons; the gold, price and sale elements are left as they are.
    /// </summary>
    public void HideAll()
    {
        zhadanImage.gameObject.SetActive(false);
        rainbowImage.gameObject.SetActive(false);
        zhayaoImage.gameObject.SetActive(false);
        hammerImage.gameObject.SetActive(false);
        bigHammarImage.gameObject.SetActive(false);
        wuxianImage.gameObject.SetActive(false);
    }

	/// <summary>
	/// A positive count shows the label's parent object with a "×" prefix, so 3 gives "×3"; zero or
	/// a negative count hides the parent object.
	/// </summary>
	public void SetNum(Text text, int num)
    {
        if (num > 0)
        {
            text.transform.parent.gameObject.SetActive(true);
            text.text = "×" + num.ToString();
        }
        else
        {
            text.transform.parent.gameObject.SetActive(false);
        }
    }
}
