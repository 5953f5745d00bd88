/*
 * Loads and plays cutscenes by name. GetCutscene reuses a root-level object with that name, or
 * spawns the prefab and renames it so later lookups find it. Play records each distinct cutscene
 * once before playing it.
 */
using CinemaDirector;
using ClientCore;
using UnityEngine;

public class CutsceneManager : MonoBehaviour
{
	public class CutsceneInfo
	{
		public Cutscene cutscene;
	}

	public const string CutscenePath = "Prefabs/CutSence/";

	private System.Collections.Generic.List<CutsceneInfo> _cutsceneList = new System.Collections.Generic.List<CutsceneInfo>();

	public static CutsceneManager instance
	{
		get
		{
			return Singleton<CutsceneManager>.Instance;
		}
	}

	public Cutscene GetCutscene(string cutsceneName)
	{
		// The leading slash limits Find to root objects, which matches prefabs spawned with no
		// parent.
		GameObject gameObject = GameObject.Find("/" + cutsceneName);
		if (gameObject == null)
		{
			gameObject = RPrefab.instance.Instantiate("Prefabs/CutSence/", cutsceneName, null);
			gameObject.name = cutsceneName;
		}
		return gameObject.GetComponent<Cutscene>();
	}

	public void Play(string cutsceneName)
	{
		Debug.Log("play cutscene:" + cutsceneName);
		Cutscene cutscene = GetCutscene(cutsceneName);
		if (!ContainsCutscene(cutscene))
		{
			_cutsceneList.Add(new CutsceneInfo
			{
				cutscene = cutscene
			});
		}
		cutscene.Play();
	}

	public bool ContainsCutscene(Cutscene cutscene)
	{
		for (int i = 0; i < _cutsceneList.Count; i++)
		{
			if (_cutsceneList[i].cutscene == cutscene)
			{
				return true;
			}
		}
		return false;
	}
}
