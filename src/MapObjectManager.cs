/*
 * Keeps a registry of map objects keyed by instance id and calls Step on each of them every frame.
 * When the scene was entered from the big map, it moves the leading actor into place and briefly
 * points the camera at it. It then replaces the placeholder for each unlocked item with its model
 * and removes the cloud objects whose ids are recorded as cleared. It can also spawn story
 * characters before playing a cutscene after a short delay, and spawn map effects that are hidden
 * after a timeout.
 */
using UnityEngine;
using System.Collections.Generic;
using ClientCore;
using System.Collections;

public class MapObjectManager : MonoBehaviour
{
    /// <summary>
    /// Each instanceId maps to at most one object, because AddObject rejects ids of zero or less
    /// and ids that are already present.
    /// </summary>
    public Dictionary<int, MapObject> _objects = new Dictionary<int, MapObject>();
	/// <summary>
	/// Holds the placeholder's parent so the replacement model is created under the same transform.
	/// </summary>
	private Transform parentObj;
	private static MapObjectManager _instance;
	public static MapObjectManager instance
	{
		get
		{
			return _instance;
		}
	}
    const string modelPath = "Prefabs/Models";

	/// <summary>
	/// The first instance becomes the singleton, and any later instance destroys its whole
	/// GameObject.
	/// </summary>
	void Awake ()
	{
		if (instance != null && instance != this) {
			Destroy (gameObject);
		} else {
			_instance = this;
		}
	}
	public void PreLoad()
	{
		CreateModel ();
	}
	public bool  HaveMapObject(int mapId)
	{
		if (_objects.ContainsKey (mapId)) {
			return true;
		}
		return false;

	}
    public void AddObject(MapObject mapObject)
    {
        if(mapObject.instanceId <= 0)
        {
            Debug.LogError("MapObject instanceId错误");
            return;
        }

		if(_objects.ContainsKey(mapObject.instanceId))
        {
            Debug.LogError("MapObject instanceId重复"+mapObject.instanceId + mapObject.gameObject.name);
            return;
        }
        _objects[mapObject.instanceId] = mapObject;
    }

    /// <summary>
    /// With hide set to true the GameObject stays alive and is only unregistered; otherwise it is
    /// also destroyed.
    /// </summary>
    public void RemoveObject(MapObject mapObject, bool hide = false)
    {
        if (mapObject.instanceId <= 0)
        {
            Debug.LogError("MapObject instanceId错误");
            return;
        }

		if(!_objects.ContainsKey(mapObject.instanceId))
        {
            Debug.LogError("instanceId MapObject 不存在");
            return;
        }

        if (!hide)
            Destroy(mapObject.gameObject);
        _objects.Remove(mapObject.instanceId);
    }

	/// <summary>
	/// Only empties the registry; no GameObject is destroyed.
	/// </summary>
	public void RemoveAllObject()
	{
		_objects.Clear ();
	}

	void Start ()
	{
		int curScene = TSingleton<Scene>.Singleton.fromSceneID;

		if(curScene == (int)SceneState.BigMap)
		{
			StartCoroutine (PreLoadNextFrame ());
		}
	}

	private IEnumerator PreLoadNextFrame()
	{
		yield return null;
		PreLoad ();
	}

	/// <summary>
	/// Step must not add or remove registry entries, since changing a Dictionary while it is being
	/// enumerated throws.
	/// </summary>
	void Update ()
	{
		Dictionary<int, MapObject>.Enumerator em = _objects.GetEnumerator ();

		while(em.MoveNext ())
		{
			em.Current.Value.Step ();
		}
	}

	/// <summary>
	/// For an unknown id this logs an error and returns null.
	/// </summary>
	public MapObject GetMapObject(int ID)
	{
        if(!_objects.ContainsKey(ID))
        {
            Debug.LogError("Can't find MapObject by ID:" + ID);
            return null;
        }

        MapObject mapObject = _objects[ID];
        return mapObject;
	}

	/// <summary>
	/// Only characters whose ids are not yet registered get a person prefab, named from the
	/// Characters table, and only the first story name is played.
	/// </summary>
	public void LoadStoryPersonWithStoryID(string[] stroyName, int[] pArr)
	{
		for (int i=0;i<pArr.Length;i++) {
			if (!_objects.ContainsKey (pArr [i])) {
				string personName = TSingleton<TableDB>.Singleton.Characters [pArr [i]].m_CharacterName;
				GameObject model =  RPrefab.instance.Instantiate("Prefabs/Person/",personName,null);
			}
		}
		StartCoroutine (PlayStory(stroyName[0]));
	}

	IEnumerator PlayStory(string storyName)
	{
		yield return new WaitForSeconds (0.5f);
		CutsceneManager.instance.Play (storyName);
	}

	public GameObject BuildModel(string name, Transform parentTar)
	{
		string path = string.Format("{0}/{1}", modelPath, name);
		GameObject model = RPrefab.instance.Instantiate(modelPath, name, parentTar);
		return model;
	}

	/// <summary>
	/// The key for an item's placeholder is its first m_UnlockContent entry plus 100. For example,
	/// an entry of 7 removes object 107 and places m_ModleName under that object's parent.
	/// </summary>
	private void CreateModel()
	{
		SetLeadingActorState ();
		foreach (int id in GameRecord.User.LargeMapData)
		{
			// The parent is read first because RemoveObject unregisters the id, so a later lookup
			// would fail.
			parentObj = GetMapObject (TSingleton<TableDB>.Singleton.ItemsTable[id].m_UnlockContent[0]+100).transform.parent;
			//物件显示解锁
			RemoveObject (GetMapObject(TSingleton<TableDB>.Singleton.ItemsTable[id].m_UnlockContent[0]+100), false);
			setModel(TSingleton<TableDB>.Singleton.ItemsTable[id].m_ModleName,parentObj,false);

		}
		foreach (int id in GameRecord.User.NormalLargeMapData)
		{

			// A normal item's placeholder may not be registered yet, so the wait coroutine retries
			// it later.
			if(GetMapObject (TSingleton<TableDB>.Singleton.NormalItemTable [id].m_UnlockContent [0] + 100) == null)
			{
				StartCoroutine (wait(id));
				continue;
	
			}
			parentObj = GetMapObject (TSingleton<TableDB>.Singleton.NormalItemTable[id].m_UnlockContent[0]+100).transform.parent;
			//物件显示解锁
			RemoveObject (GetMapObject(TSingleton<TableDB>.Singleton.NormalItemTable[id].m_UnlockContent[0]+100), false);
			setModel(TSingleton<TableDB>.Singleton.NormalItemTable[id].m_ModleName,parentObj,false);

		}
		// Cloud ids are used directly as instance ids, with no offset.
		foreach(int id in GameRecord.User.CloudOfLargeMapData)
		{
			RemoveObject (GetMapObject(id), false);

		}

	}

	/// <summary>
	/// The actor with id 1 is moved to the saved position with a 225° yaw, the camera follows it,
	/// and one second later it is released.
	/// </summary>
	private void SetLeadingActorState()
	{
		MapObject actor = GetMapObject(1);
		actor.transform.position = GameRecord.User.mariaposition;
		actor.transform.rotation = Quaternion.Euler(new Vector3(0,225,0));
		MapCamera mcamera = GameObject.FindGameObjectWithTag ("SceneCamera").GetComponent<MapCamera>();
		//伐木工跟随镜头
		mcamera.FollowTarget (actor.transform, 1000.0f,null);
		StartCoroutine (ResetMapCamera (mcamera));
	}
	/// <summary>
	/// 镜头恢复自由状态
	/// </summary>
	IEnumerator ResetMapCamera(MapCamera camera)
	{
		yield return new WaitForSeconds (1f);
		camera.FollowTarget (null, 10.0f, null);
	}


	/// <summary>
	/// One trailing digit is stripped from the name, so "Tree2" becomes "Tree" and "Tree12" becomes
	/// "Tree1". When isfirst is true, the first Animator in the children is enabled.
	/// </summary>
	public void setModel(string name,Transform parentTar,bool isfirst)
	{

		string path = string.Format("{0}{1}", modelPath, name);
		GameObject model = RPrefab.instance.Instantiate(modelPath, name, parentTar);
		if (model == null) {
			HandleNullError (path);
			return;
		}

		model.name = name;
		if (char.IsNumber (model.name [model.name.Length -1])) {
			model.name = model.name.Substring (0, model.name.Length - 1);
		}
		if (isfirst && model.GetComponentInChildren<Animator> () != null) {
			model.GetComponentInChildren<Animator> ().enabled = true;
		}
	}

	/// <summary>
	/// The effect is deactivated, not destroyed, after delayDestoryTime seconds, which defaults to
	/// 5.
	/// </summary>
	public void setCreateEffect(string EffectName,Transform parent,int delayDestoryTime = 5)
	{
		GameObject effect = RPrefab.instance.Instantiate ("06.Effects/Prefabs/Map/", EffectName+".prefab", parent);
		if (effect == null) {
			HandleNullError ("06.Effects/Prefabs/Map/" + EffectName + ".prefab");
			return;
		}
		effect.name = EffectName;
		StartCoroutine (DelayDestory(delayDestoryTime,effect));
	}
	private void HandleNullError(string path)
	{
		Debug.LogError ("can't find model " + path);
	}

	IEnumerator  DelayDestory(int time, GameObject obj)
	{
		
		yield return new WaitForSeconds (time);
		obj.SetActive (false);

	}
	/// <summary>
	/// Polls at the end of every frame until the placeholder is registered; each failed lookup also
	/// logs an error.
	/// </summary>
	IEnumerator wait(int normal)
	{
		
		do
		{
			yield return new WaitForEndOfFrame ();
		}while (GetMapObject (TSingleton<TableDB>.Singleton.NormalItemTable[normal].m_UnlockContent[0]+100) == null);
		
		Transform parent = GetMapObject (TSingleton<TableDB>.Singleton.NormalItemTable[normal].m_UnlockContent[0]+100).transform.parent;
		//物件显示解锁
		RemoveObject (GetMapObject(TSingleton<TableDB>.Singleton.NormalItemTable[normal].m_UnlockContent[0]+100), false);
		setModel (TSingleton<TableDB>.Singleton.NormalItemTable[normal].m_ModleName,parent,false);
	}
}
