/*
 * Either spawns the package prefab and enables its Animator, or, when instantiate is off and
 * OpenAnim is on, finds map object 10018 and sets its Animator "state" integer to 1. The spawned
 * prefab is placed at packagePosition and turned RotationY degrees about the vertical axis.
 */
using UnityEngine;
using CinemaDirector;
using ClientCore;

[CutsceneItem("Match3", "Package", CutsceneItemGenre.GlobalItem)]
public class LoadPackage : CinemaCamearaEvent
{

    public Vector3 packagePosition;
	public float RotationY;
	public int packageID =10018;
	public bool OpenAnim;
	public bool instantiate = true;

	public override void Trigger ()
	{
		if (instantiate) {
			// The table row is packageID minus 10000, so the default 10018 reads row 18.
			GameObject model = RPrefab.instance.Instantiate ("Prefabs/Food/",
				TSingleton<TableDB>.Singleton.FoodsTable [packageID - 10000].m_PictureName);
			model.transform.position = packagePosition;
			model.transform.rotation = Quaternion.Euler (new Vector3 (0, RotationY, 0));
			model.GetComponent<Animator> ().enabled = true;
		} else if (OpenAnim) {
			GameObject model = MapObjectManager.instance.GetMapObject (10018).gameObject;
			model.GetComponent<Animator> ().SetInteger ("state", 1);
		}
	}
}
