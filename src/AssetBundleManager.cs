/*
 * Loads named groups of asset bundles through the framework's IResources service and keeps each
 * loaded bundle in a name-keyed registry that GetBundle, LoadSprite and LoadText read from.
 * PreLoadBundles picks the map group, optionally with the common group, for the hall scene, or the
 * level group otherwise. LoadBundlesRoutine runs on a coroutine and registers the results before
 * it calls the completion callback. UnloadBundle disposes a whole group chosen by the current
 * scene type, and the icon atlas is read from the ui/db bundle once that bundle is loaded.
 */
using UnityEngine;
using System.Collections;
using Loxodon.Framework.Bundles;
using System;
using System.Collections.Generic;
using Loxodon.Framework.Execution;
using Loxodon.Framework.Asynchronous;
using ClientCore;
public class AssetBundleManager
{
	/// <summary>
	/// Resolved once in the constructor, so the IResources service must already be registered in
	/// the application context when this object is built.
	/// </summary>
	readonly IResources _resources;
	private Dictionary<string, IBundle> _bundles = new Dictionary<string, IBundle>();
	private ItemIconAtlas _atlas;
	/// <summary>
	/// Static and internal, unlike the scene groups; PreLoadBundles adds it only for the hall scene
	/// when loadCommon is set, and UnloadBundle(true) drops it.
	/// </summary>
	internal static readonly string[] COMMON_BUNDLE = new string[]{
		"config/client",
		"config/targets",
		"ui/prefabs/common",
		"ui/db",
		"piece/prefabs/element",
		"audio/prefabs/common",
    "effect/prefabs/common"
	};
	string[] MAP_BUNDLE = new string[]{
		"ui/prefabs/map",
		"ui/sprites/items",
    "ui/sprites/plot",
    "ui/sprites/food",
		"audio/prefabs/map",
		"audio/music/main",
		"character/prefabs/person",
    "environment/2danimation",
		"environment/2drendering",
		"environment/sequence",
		"environment/prefabs/models",
    "environment/prefabs/food",
		"cutscene"
	};
	string[] LEVEL_BUNDLE = new string[]{
		"config/levels",
		"ui/prefabs/level",
		"piece/sprites/background",
    "effect/prefabs/eliminate",
		"audio/prefabs/level",
		"audio/music/game"
	};
	/// <summary>
	/// Looked up afresh on every access rather than cached.
	/// </summary>
	private Loxodon.Framework.Contexts.ApplicationContext context
	{
		get{
			return Loxodon.Framework.Contexts.Context.GetApplicationContext();
		}
	}
	
	public AssetBundleManager()
	{
		_resources = context.GetService<IResources>();
	}
		
	public void LoadBundles(string[] bundleNames, System.Action onLoaded)
	{
		Executors.RunOnCoroutine(LoadBundlesRoutine(bundleNames, 1, onLoaded));
	}
	
	/// <summary>
	/// sceneType is compared with the integer value of SceneType.HALL, and any other value loads
	/// the level group. Example: PreLoadBundles((int)SceneType.HALL, cb, true) requests the 13 map
	/// bundles followed by the 7 common ones in one load.
	/// </summary>
	public void PreLoadBundles(int sceneType, System.Action onLoadEnd, bool loadCommon = false){
		var bundleList = new List<string>();
		if (sceneType == (int)SceneType.HALL) {
			bundleList.AddRange(MAP_BUNDLE);
			if(loadCommon){
				bundleList.AddRange(COMMON_BUNDLE);
			}
			LoadBundles (bundleList.ToArray(), onLoadEnd);
		} else {
			LoadBundles (LEVEL_BUNDLE, () =>{
				//加载新手指南生的mask，该窗口不显示
				BaseWindow indication = UIManager.instance.ShowWindow("GuideTip");
				// ShowWindow creates and registers the window on first use; hiding it straight
				// away keeps it in UIManager's window table without leaving it on screen.
				indication.Hide();			
				if(onLoadEnd != null){
					onLoadEnd();
				}
			});
		}
	}
	/// <summary>
	/// Loads the bundles routine.
	/// </summary>
	/// <param name="bundleNames">Bundle names.</param>
	/// <param name="priority">Priority.</param>
	/// <param name="onLoaded">On loaded.</param>
	private IEnumerator LoadBundlesRoutine(string[] bundleNames, int priority, Action onLoaded)
	{
		// Priority comes from LoadBundles, the only caller, which passes 1.
		var result = _resources.LoadBundle(bundleNames, priority);
		yield return result.WaitForDone();
		// On failure nothing is registered and onLoaded is not invoked.
		if(result.Exception != null)
		{
			Debug.LogWarningFormat("Loads failure.Error:{0}", result.Exception);
			yield break;
		}
		
		foreach(var bundle in result.Result)
		{
			Debug.Log("add bundle:" + bundle.Name);
			// Dictionary.Add throws on a name that is already registered, so a group has to be
			// unloaded before it is loaded again.
			_bundles.Add(bundle.Name, bundle);
		}
		
		if(onLoaded != null)
		{
			onLoaded();
		}
	}

	
	/// <summary>
	/// Gets the bundle.
	/// </summary>
	/// <returns>The bundle.</returns>
	/// <param name="path">Path.</param>
	public IBundle GetBundle(string path)
	{
		// Returns null, with an error log, for any name not yet loaded or already unloaded.
		if(_bundles.ContainsKey(path))
		{
			return _bundles[path];
		}
		Debug.LogErrorFormat("Can't load bundle from path:{0}", path);
		return null;
	}
	
	/// <summary>
	/// isCommon takes precedence over the scene; a scene other than GAME or HALL yields an empty
	/// list, and bundles that are not loaded appear as null entries.
	/// </summary>
	private List<IBundle> GetPreloadBundle(bool isCommon){
		string[] paths = null;
		SceneType sceneType = TSingleton<Scene>.Singleton.SceneType;
		var list = new List<IBundle>();
		if(isCommon){
			paths = COMMON_BUNDLE;
		}
		else if(sceneType == SceneType.GAME){
			paths = LEVEL_BUNDLE;
		}
		else if(sceneType == SceneType.HALL){
			paths = MAP_BUNDLE;
		}
		if(paths != null){
			for(int i = 0; i < paths.Length; i ++){
				list.Add(GetBundle(paths[i]));
			}
		}
		return list;
	}

	/// <summary>
	/// The local list shadows the field: this._bundles is the registry the entries are removed
	/// from, and the closing Clear empties only the local list. Null entries from GetPreloadBundle
	/// are skipped.
	/// </summary>
	public void UnloadBundle(bool isCommon){
		List<IBundle> _bundles = GetPreloadBundle(isCommon);
		foreach(var bundle in _bundles){
			if(bundle == null) continue;
			this._bundles.Remove(bundle.Name);
			bundle.Dispose();
		}
		_bundles.Clear();
	}
	/// <summary>
	/// Requires ui/db, one of the COMMON_BUNDLE entries, to be loaded already, since GetBundle
	/// returns null otherwise.
	/// </summary>
	public void PreLoadIcons(){
    IBundle _bundle = GetBundle("ui/db");
		_atlas = _bundle.LoadAsset<ItemIconAtlas>("IconList");
	}
	
	/// <summary>
	/// Returns null until PreLoadIcons has loaded the atlas, and for names the atlas does not
	/// contain.
	/// </summary>
	public Sprite GetIcon(string name){
		if(_atlas != null){
			return _atlas.GetByName(name);
		}
		return null;
	}
	
	/// <summary>
	/// Logs and returns null when the bundle is not registered; LoadText below follows the same
	/// pattern for TextAsset.
	/// </summary>
	public Sprite LoadSprite(string assetbundle, string spriteName){
    IBundle _bundle = GetBundle(assetbundle);
    if(_bundle == null)
    {
      Debug.LogErrorFormat("Can't find assetbundle from path:{0}", assetbundle);
      return null;
    }
    Sprite result = _bundle.LoadAsset<Sprite>(spriteName);
    return result;
	}
	
	public TextAsset LoadText(string assetbundle, string fileName){
    IBundle _bundle = GetBundle(assetbundle);
    if(_bundle == null)
    {
      Debug.LogErrorFormat("Can't find assetbundle from path:{0}", assetbundle);
      return null;
    }
    TextAsset result = _bundle.LoadAsset<TextAsset>(fileName);
    return result;
  }
}
