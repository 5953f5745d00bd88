/*
 * Plays the Animators on Objs: with a positive TimeInterval it hides all but the first and
 * switches one more object on per tick, otherwise it enables every Animator at once.
 */
using UnityEngine;

public class AnimCtrl : MonoBehaviour {

	public GameObject[] Objs;
	private delegate void dele();

	public float TimeInterval;
	private bool startDo = false;
	private float time = 0;
	private int num = 0;
	
	
	public void DoEvent()
	{
			
		if (TimeInterval > 0)
		{
			
			for(int i=0;i<Objs.Length;i++)
			{
				if(i>0)
				Objs[i].SetActive(false);
				
			}
			
			num = 0;
			// Fires immediately, so Objs[0] starts at once; with three objects the fourth tick
			// finds num equal to Length and cancels the repeat.
			InvokeRepeating("doit",0,TimeInterval);
		}
		else
		{
			for(int i=0;i<Objs.Length;i++)
			{
				Objs[i].GetComponent<Animator>().enabled = true;
			}
		}
	}
	
	private void doit()
	{
		if (num < Objs.Length)
		{
			Objs[num].SetActive(true);
			Objs[num].GetComponent<Animator>().enabled = true;
			num += 1;
		}
		else
		{
			CancelInvoke("doit");
		}
	}
}
