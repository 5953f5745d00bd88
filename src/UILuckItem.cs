/*
 * Wheel slot holding the image and count text that UILuckGuy fills in.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILuckItem : MonoBehaviour
{
    public int index;
    public Image rewardImage;
    public Text NumText;
}
