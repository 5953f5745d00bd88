/*
 * Holds the images and count label of one item-bar slot.
 */
using UnityEngine.UI;
using UnityEngine;

public class StartItems : MonoBehaviour
{
    public Image itemImage;
    public Image zhedangImage;
    public Text numText;
    public Image addImage;
    public Image gouImage;
}
