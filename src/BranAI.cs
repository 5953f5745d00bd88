/*
 * Bran's character sets the animator integer "BranInt" and the visible props together, so every
 * animation change also swaps what is held.
 */
using UnityEngine;

public class BranAI : AbstractCharactor
{
    public Transform[] ViewersPos;

    private ItemList list;

    void Awake()
    {
        anim = GetComponent<Animator>();
        Smove = GetComponent<SWS.splineMove>();
        list = GetComponent<ItemList>();
    }

    public override void SetAnim(int value)
	{
        anim.SetInteger("BranInt", value);
        SetItems(value);
    }

    public override void SetWalk()
	{
        SetAnim(11);
    }

    public void PlayGuitar()
	{
        SetAnim(3);
    }

    private void SetItems(int value)
	{
        list.HideAll();

        // States 2, 3 and 4 show guitar, speaker and microphone; any other state, such as walking
        // (11), shows the guitar bag and speaker.
        if (value != 2 && value != 3 && value != 4)
		{
            list.GetObj("Guitar bag").SetActive(true);
            list.GetObj("Speaker").SetActive(true);
        }
		else
		{
            list.GetObj("Guitar").SetActive(true);
            list.GetObj("Speaker").SetActive(true);
            list.GetObj("Microphone").SetActive(true);
        }
    }
}
