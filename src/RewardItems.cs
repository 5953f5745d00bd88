/*
 * Holds inspector references to one reward slot's object, icon and label.
 */
using UnityEngine;
using UnityEngine.UI;
using ClientCore;
using DG.Tweening;

public class RewardItems : MonoBehaviour {

	public GameObject itemsObj;
	public Image itemsImage;
	public Text itemsText;



}
