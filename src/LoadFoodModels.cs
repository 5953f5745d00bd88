/*
 * Spawns the food prefab picked by ModelID at ModelPosition when the cutscene fires this event.
 * For id 10018, when the model has an Animator and ShowAnim is set, the animator is enabled. A
 * coroutine on this component then sets its "state" integer to 1 after BoxOpenWaitTime seconds.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CinemaDirector;
using ClientCore;

[CutsceneItem("Match3", "LoadModels", CutsceneItemGenre.GlobalItem)]
public class LoadFoodModels : CinemaCamearaEvent
{

    public int ModelID;
	public Vector3 ModelPosition;
	public bool ShowAnim = true;
	/// <summary>
	/// 盒子动画等待时间
	/// </summary>
	public float BoxOpenWaitTime = 2.0f;
	public override void Trigger ()
	{
		// FoodsTable is indexed by ModelID minus 10000, so ModelID 10005 reads row 5 for the
		// prefab name under Prefabs/Food/.
		GameObject model = RPrefab.instance.Instantiate ("Prefabs/Food/",
			               TSingleton<TableDB>.Singleton.FoodsTable [ModelID - 10000].m_PictureName);
		if (ModelID == 10018) {
			if (model.GetComponent<Animator> () != null) {
				if (ShowAnim) {
					model.GetComponent<Animator>().enabled = true;
					StartCoroutine (waitseconds (BoxOpenWaitTime, delegate {
						model.GetComponent<Animator> ().SetInteger ("state", 1);
					}));
				}
			}
		}
		model.transform.position = ModelPosition;
	}
	IEnumerator waitseconds(float waitTime,Action action)
	{
		yield return new WaitForSeconds (waitTime);
		action ();
	}
}
