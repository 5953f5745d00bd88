/*
 * Builds one persistent screen-space canvas with a full-screen child per UILayer, then creates,
 * caches, shows and destroys named windows on those layers. A window is created once from a
 * prefab, starts hidden and is stored by name in m_Windows, and later show calls reuse it. Prefabs
 * come from the scene-specific or common UI bundle held by AssetBundleManager, from RPrefab, or
 * from IResources. The manager also keeps its own bundle registry for PreLoadBundle and the icon
 * atlas. Init groups the UIConfig rows flagged for preloading by scene type, so PreLoadWindows can
 * create those windows ahead of use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using SharpCore;
using UnityEngine.EventSystems;
using System;
using Loxodon.Framework.Bundles;
using Loxodon.Framework.Asynchronous;
using Loxodon.Framework.Execution;
namespace ClientCore
{
	public class UIManager: TSingleton<UIManager>
	{
		public Transform m_lRootTrans;
		/// <summary>
		/// Filled once by CreateUIRoot with one root transform per UILayer value.
		/// </summary>
		private Dictionary<UILayer, Transform> layerMap = new Dictionary<UILayer, Transform>(new UILayerCompare());
		public const float ReferenceScreenWidth = 1920; //屏幕固定分辨率
		public const float ReferenceScreenHeight = 1080;
		private EventSystem _eventSystem = null;
		private GameObject _globalUI;
		private Canvas _canvas;
		private CanvasScaler _canvasScaler;
		public static UIManager instance
		{
			get{
				return TSingleton<UIManager>.Singleton;
			}
		}
		/// <summary>
		/// The Canvas scale factor, which the CanvasScaler derives from the screen size against the
		/// reference resolution.
		/// </summary>
		public float scaleFactor
		{
			get{
				return _canvas.scaleFactor;
			}
		}
		private IResources _resources;
		/// <summary>
		/// Prefab cache keyed by window name; LoadWindow(path, name) fills it and DestroyWindow
		/// clears the entry for a name.
		/// </summary>
		private Dictionary<string, GameObject> m_WindowPrefabs = new Dictionary<string, GameObject>();
		/// <summary>
		/// Live windows keyed by name; each creation path checks this first, because CreateWindow's
		/// Add would throw on a duplicate name.
		/// </summary>
		private Dictionary<string, BaseWindow> m_Windows = new Dictionary<string, BaseWindow>();
		public BaseWindow topPopupWnd { get; set; }
		/// <summary>
		/// Set by PreLoadWindows to the preload rows of the last scene it was given, and read by
		/// GetLayerFromName.
		/// </summary>
		private List<TableRowUIConfig> _preloadUIList;
		private ItemIconAtlas _atlas;
		private Dictionary<int, List<TableRowUIConfig>> configs = new Dictionary<int, List<TableRowUIConfig>>();
		/// <summary>
		/// Separate from AssetBundleManager's registry: only PreLoadBundle fills it and only
		/// PreLoadIcons reads it.
		/// </summary>
		private Dictionary<string, IBundle> _bundles = new Dictionary<string, IBundle>();
		
		/// <summary>
		/// CreateUIRoot has to run before any window is created, since layerMap is only filled
		/// there.
		/// </summary>
		private UIManager()
		{
			var context = Loxodon.Framework.Contexts.Context.GetApplicationContext();
			_resources = context.GetService<IResources>();
			CreateUIRoot();
			Init();
		}
		
		private void CreateUIRoot() {
			_globalUI = new GameObject("[GlobalUI_Root]");
			// Keeps the canvas and every window across scene loads; windows go away only through
			// DestroyWindow or DestroyWindows.
			UnityEngine.Object.DontDestroyOnLoad(_globalUI);
			GameObject container = new GameObject("GlobalCanavs");
			container.transform.SetParent(_globalUI.transform, false);
			container.layer = LayerMask.NameToLayer("UI");
			_canvas = container.AddComponent<Canvas>();
			_canvas.renderMode = RenderMode.ScreenSpaceCamera;
			// Takes whichever camera is Camera.main at construction time; nothing here updates it
			// later.
			_canvas.worldCamera = Camera.main;
			_canvas.planeDistance = 10;
			_canvas.sortingOrder = 20;
			
			_canvasScaler = container.AddComponent<CanvasScaler>();
			_canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
			_canvasScaler.referenceResolution = new Vector2(ReferenceScreenWidth, ReferenceScreenHeight);
			GraphicRaycaster gRay = container.AddComponent<GraphicRaycaster>();
			Array layers = Enum.GetValues(typeof(UILayer));
			// Enum.GetValues returns the values in ascending order, so the layer roots become
			// siblings in that order and higher UILayer values draw above lower ones within this
			// canvas.
			foreach (UILayer _layer in layers)
			{
				// 创建root
				GameObject go = new GameObject(_layer.ToString());
				go.transform.SetParent(container.transform, false);
				RectTransform rect = go.AddComponent<RectTransform>();
				go.layer = LayerMask.NameToLayer("UI");
				rect.anchorMin = Vector2.zero;
				rect.anchorMax = Vector2.one;
				// Anchors at both corners plus a zero size delta stretch each layer root over the
				// whole canvas.
				rect.sizeDelta = Vector2.zero;
				layerMap.Add(_layer, go.transform);
			}
		}
		
		private void CalculatematchRatio()			//调用该方法进行UI屏幕适配
		{
			// Example: 1920x1080 gives 1.78, above 1.5, so the scaler matches height; 1024x768
			// gives 1.33 and matches width; 1.45 blends both at 0.5.
			float aspectRatio = (float)Screen.width / Screen.height;
			if(aspectRatio>1.5)
			{
				_canvasScaler.matchWidthOrHeight = 1f;
			} 
			else if(aspectRatio<1.4)
			{
				_canvasScaler.matchWidthOrHeight = 0f;
			}
			else
			{
				_canvasScaler.matchWidthOrHeight = 0.5f;
			}
		}
		
		/// <summary>
		/// 以path路径加载prefab资源，然后实例化为UIPoint的子节点,并且将窗口添加到字典中
		/// </summary>
		/// <param name="wndName"></param>
		/// <param name="path"></param>
		private BaseWindow CreateWindow(string path, string windowName, UILayer layer = UILayer.Popup, bool addToList = true)
		{
			// A missing layer is only logged, and instantiation continues with a null parent.
			Transform layerTrans = null;
			layerMap.TryGetValue(layer, out layerTrans);
			if(layerTrans == null)
			{
				Debug.LogError("对应层级的transform不存在:" + layer.ToString());
			}
			
			// Goes through the prefab cache first, so repeated creations under the same name load
			// the asset once.
			GameObject t_lWnd = LoadWindow(path, windowName);
			t_lWnd = TSingleton<RPrefab>.Singleton.Instantiate(t_lWnd, layerTrans);
			if (t_lWnd == null)
			{
				return null;
			}
			
			BaseWindow t_lWindow = t_lWnd.GetComponent<BaseWindow>();
			if (t_lWindow == null) 
			{
				return null;
			}
			
			t_lWindow.name = windowName;
			t_lWindow.uiLayer = layer;
			t_lWindow.Create();
			t_lWindow.Hide();
			
			// With addToList false the window stays untracked, so GetWindow, HideWindow and
			// DestroyWindow cannot find it.
			if(addToList)
			{
				m_Windows.Add(windowName, t_lWindow);
			}
			
			GameObject go = t_lWindow.gameObject;
			// Moves the new window back one slot: with A and B on a layer, a new C ends up between
			// them and draws beneath B.
			go.transform.SetSiblingIndex(go.transform.GetSiblingIndex() - 1);//reset sibling index
			return t_lWindow;
		}
		
		public void HideWindow(string windowName)
		{
			if(m_Windows.ContainsKey(windowName))
			{
				m_Windows[windowName].Hide();
			}
			else
			{
				Debug.LogFormat("window {0} is not exsit!", windowName);
			}
		}
		public void DestroyWindow(string windowName, bool unload = false)
		{
			// Unknown names are ignored without a log, unlike HideWindow.
			if(m_Windows.ContainsKey(windowName))
			{
				GameObject go = m_Windows[windowName].gameObject;
				GameObject.Destroy(go);
				m_Windows.Remove(windowName);
				// Also drops the cached prefab, so the next creation loads it again.
				m_WindowPrefabs.Remove(windowName);
				
				if(unload)
				{
					// Object.Destroy takes effect at the end of the frame, so unused assets are
					// released only after a one-second wait on a coroutine.
					System.GC.Collect();
					Executors.RunOnCoroutine (UnloadUnused());
				}
			}
		}
		private IEnumerator UnloadUnused(){
			yield return new WaitForSeconds (1);
			Resources.UnloadUnusedAssets ();
		}
		public void DestroyWindows()
		{
			// Copies the windows first, because DestroyWindow removes entries from m_Windows and
			// changing a Dictionary while enumerating it throws.
			List<BaseWindow> list = new List<BaseWindow>();
			var enumerator = m_Windows.GetEnumerator();
			while (enumerator.MoveNext())
			{
				list.Add(enumerator.Current.Value);
			}
			for (int i = 0; i < list.Count; i++)
			{
				// Works by name because CreateWindow set each window's name to its dictionary key.
				DestroyWindow(list[i].name, false);
			}
		}

		Loxodon.Framework.Contexts.ApplicationContext context
		{
			get{
				return Loxodon.Framework.Contexts.Context.GetApplicationContext();
			}
		}
		/// <summary>
		/// Resolved from the application context on each use.
		/// </summary>
		private AssetBundleManager bundleManager
		{
			get{
				var context = Loxodon.Framework.Contexts.Context.GetApplicationContext();
				return context.GetService<AssetBundleManager>();
			}
		}
		
		public BaseWindow GetWindow(string windowName)
		{
			if (!m_Windows.ContainsKey(windowName))
				return null;
			
			return m_Windows[windowName];
		}
		
		public T GetWindow<T> (string windowName, bool bIncludeHide = true) where T : BaseWindow {
			if (!m_Windows.ContainsKey (windowName))
				return null;

			// With bIncludeHide false an inactive window counts as absent; a window of another
			// type also yields null through as.
			if (!bIncludeHide && !m_Windows[windowName].gameObject.activeInHierarchy)
				return null;

			return m_Windows[windowName] as T;
		}
		
		public bool GetWindowActive(string windowName)
		{
			if(m_Windows.ContainsKey(windowName))
			{
				return m_Windows[windowName].gameObject.activeInHierarchy;
			}
			return false;
		}
		
		public void HideWindows()
		{
			foreach(var wnd in m_Windows.Values)
			{
				if(wnd!= null && wnd.gameObject.activeInHierarchy)
				{
					wnd.Hide();
				}
			}
		}
	
	/// <summary>
	/// Groups the rows with m_IsPreLoad 1 by every scene type they list, so a row whose m_SceneType
	/// is {1, 2} joins both lists. It only appends, and PreLoadWindows calls it again only while
	/// configs is still empty.
	/// </summary>
	private void Init(){
		int nRow = TSingleton<TableDB>.Singleton.UIConfigTable.RowCount();
		for(int i = 0; i < nRow; ++i)
		{
			var row = TSingleton<TableDB>.Singleton.UIConfigTable.GetRowByIndex(i);
			if(row.m_IsPreLoad == 1)
			{
				for(var j = 0; j < row.m_SceneType.Length; j++)
				{
					if(!configs.ContainsKey(row.m_SceneType[j]))
					{
						configs[row.m_SceneType[j]] = new List<TableRowUIConfig>();
					}
					configs[row.m_SceneType[j]].Add(row);
				}
			}
		}
	}
	
	/// <summary>
	/// Creates, hidden, the windows that UIConfig preloads (IsPreLoad 1) in the scene type: path is their folder.
	/// The UIManager is made for BeginGame before the tables load, so their rows are read at the first scene.
	/// </summary>
	public void PreLoadWindows(int sceneType){
		if(configs.Count == 0)
			Init();
		// An unlisted scene sets _preloadUIList to null and creates nothing.
		if(!configs.TryGetValue(sceneType, out _preloadUIList))
			return;
		foreach(var row in _preloadUIList)
			if(!m_Windows.ContainsKey(row.m_Name))
				CreateWindow(row.m_Path, row.m_Name, (UILayer)row.layer);
	}
	
	private GameObject LoadWindow(string path, string windowName)
	{
		GameObject t_lWnd = null;
		// A cached entry that is null, including a destroyed asset that Unity compares as null, is
		// reloaded and its cache slot overwritten.
		if(m_WindowPrefabs.ContainsKey(windowName))
		{
			t_lWnd = m_WindowPrefabs[windowName];
		}
		
		if(t_lWnd == null)
		{
			t_lWnd = TSingleton<RPrefab>.Singleton.Load(path, windowName);
			if(m_WindowPrefabs.ContainsKey(windowName))
			{
				m_WindowPrefabs[windowName] = t_lWnd;
				return t_lWnd;
			}
			m_WindowPrefabs.Add(windowName, t_lWnd);
		}
		return t_lWnd;
	}
	
	public void PreLoadIcons(){
		// Throws KeyNotFoundException unless PreLoadBundle has run for the hall with loadCommon
		// true, the only call here that loads ui/db.
		IBundle _bundle = _bundles["ui/db"];
		_atlas = _bundle.LoadAsset<ItemIconAtlas>("IconList");
	}
	
	public Sprite GetIcon(string name){
		if(_atlas != null){
			return _atlas.GetByName(name);
		}
		return null;
	}
	private void Load(string[] names, Action<GameObject> onLoaded)
	{
		// Progress p runs from 0 to 1, so 0.25 logs as 25%.
		IProgressResult<float, GameObject[]> result = _resources.LoadAssetsAsync<GameObject>(names); 
		result.Callbackable().OnProgressCallback((p) => {
			Debug.LogFormat("Progress:{0}%", p * 100);
		});
		
		// A load failure is rethrown into the catch, so it and any exception from onLoaded are
		// only logged; onLoaded runs once per loaded asset.
		result.Callbackable().OnCallback((r) => {
			try
			{
				if (r.Exception != null)
					throw r.Exception;
				
				foreach (var p in r.Result)
				{
					onLoaded(p);
				}
			}
			catch (Exception e)
			{
				Debug.LogErrorFormat("Load failure.Error:{0}", e);
			}
		});
	}
	
	/// <summary>
	/// Loads window asynchronous.加载UI资源
	/// </summary>
	/// <param name="windowName"></param>
	/// <param name="layer"></param>
	/// <param name="onCreated"></param>
	public void LoadWindow(string windowName, UILayer layer, System.Action<BaseWindow> onCreated){
		// Example: windowName Shop requests 03.UI/Prefabs/Shop.prefab. An existing window of that
		// name is reused instead of the loaded prefab, a new one is created hidden, and onCreated
		// can receive null when the prefab has no BaseWindow.
		Load(new string[]{"03.UI/Prefabs/" + windowName + ".prefab"}, (prefab) => {
			var wnd = m_Windows.ContainsKey(windowName) ? m_Windows[windowName] : CreateWindow(prefab, windowName, layer);
			if(onCreated != null){
				onCreated(wnd);
			}
		});
	}
	
	/// <summary>
	/// Gets the window path.根据不同的场景获取UI的路径
	/// </summary>
	/// <returns>The window path.</returns>
	/// <param name="wndName">Window Name.</param>
	private string GetWindowPath(string wndName, bool isCommon = false){
		// Example: in GAME, Pause maps to 03.UI/Prefabs/Level/Pause.prefab; isCommon overrides the
		// scene and gives Common/, and any other scene gives 03.UI/Prefabs/Pause.prefab.
		SceneType sceneType = TSingleton<Scene>.Singleton.SceneType;
		string prefix = "03.UI/Prefabs/";
		string suffix = ".prefab";
		string subpath = string.Empty;
		if(sceneType == SceneType.GAME){
			subpath = "Level/";
		}
		else if(sceneType == SceneType.HALL){
			subpath = "Map/";
		}
		if(isCommon){
			subpath = "Common/";
		}
		return prefix + subpath + wndName + suffix;
	}
	
	/// <summary>
	/// Outside GAME and HALL the path stays empty, so AssetBundleManager logs an error and returns
	/// null.
	/// </summary>
	private IBundle GetBundle(bool isCommon = false){
		if(isCommon){
			return bundleManager.GetBundle("ui/prefabs/common");
		}
		else
		{
			SceneType sceneType = TSingleton<Scene>.Singleton.SceneType;
			string bundlePath = string.Empty;
			if(sceneType == SceneType.GAME){
				bundlePath = "ui/prefabs/level";
			}
			else if(sceneType == SceneType.HALL){
				bundlePath = "ui/prefabs/map";
			}
			return bundleManager.GetBundle(bundlePath);
		}
	}
	
	/// <summary>
	/// Searches only the preload rows of the scene last passed to PreLoadWindows, and defaults to
	/// Popup.
	/// </summary>
	private UILayer GetLayerFromName(string wndName)
	{
		if(_preloadUIList == null)
			return UILayer.Popup;
		for(int i = 0; i < _preloadUIList.Count; i ++)
		{
			if(_preloadUIList[i].m_Name.Equals(wndName))
			{
				return (UILayer)_preloadUIList[i].layer;
			}
		}
		return UILayer.Popup;
	}
	
	/// <summary>
	/// Linear scan of the whole UIConfig table; returns null when no row has that name.
	/// </summary>
	private TableRowUIConfig GetUIConfigFromName(string wndName)
	{
		int nRow = TSingleton<TableDB>.Singleton.UIConfigTable.RowCount();
		for(int i = 0; i < nRow; ++i)
		{
			var row = TSingleton<TableDB>.Singleton.UIConfigTable.GetRowByIndex(i);
			if(row.m_Name.Equals(wndName))
			{
				return row;
			}
		}
		return null;
	}

	public void PreLoadBundle(int sceneType, System.Action onLoadEnd,bool loadCommon = false){
		// HALL with loadCommon also loads ui/db, which PreLoadIcons needs; any scene other than
		// HALL loads only the level UI bundle.
		if (sceneType == (int)SceneType.HALL) {
			if(loadCommon){
				PreLoad (new string[]{"ui/prefabs/common","ui/prefabs/map","ui/db"}, onLoadEnd);
			}
			else
			{
				PreLoad(new string[]{"ui/prefabs/map"}, onLoadEnd);
			}
		} else {
			PreLoad (new string[]{"ui/prefabs/level"}, () =>{
					//加载新手指南生的mask，该窗口不显示
					BaseWindow indication = ShowWindow("GuideTip");
					indication.Hide();			
					if(onLoadEnd != null){
						onLoadEnd();
					}
			});
		}
	}
	
	private void PreLoad(string[] pathList, Action onLoaded)
	{
		// UIManager is not a MonoBehaviour, so the coroutine runs on the CanvasScaler of the
		// persistent root, which also keeps it running across scene loads.
		_canvasScaler.StartCoroutine(PreLoadBundle(pathList, 1, onLoaded));
	}
	
	private IEnumerator PreLoadBundle(string[] bundleNames, int priority, Action onLoaded)
	{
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
			// Assigns instead of using Add, so a bundle loaded again replaces its entry rather
			// than throwing.
			_bundles[bundle.Name] = bundle;
		}
		
		if(onLoaded != null)
		{
			onLoaded();
		}
	}

	private void OnPreloaded(IProgressResult<float, GameObject[]> r)
	{
		try
		{
			if (r.Exception != null)
				throw r.Exception;
		}
		catch (Exception e)
		{
			Debug.LogErrorFormat("Load failure.Error:{0}", e);
		}
	}
	
	public BaseWindow ShowWindow(string windowName, object[] param = null, UILayer layer = UILayer.Popup, System.Action<BaseWindow> onCreated = null, bool isCommon = false)
	{
		// Plays the click sound unless Common.isStringNoSound reports this window name as silent.
		// It then forwards to the private overload, which is chosen because the second argument is
		// a bool.
		if(!Common.isStringNoSound(windowName)){
			GSoundManager.instance.PlayAudio(33, 0, false);	//播放点击音效
		}
		return ShowWindow(windowName, isCommon, param, layer, onCreated);
	}
	
	private BaseWindow CreateWindow(GameObject obj, string wndName, UILayer layer = UILayer.Popup, bool addToList = true){
		Transform layerTrans = null;
		layerMap.TryGetValue(layer, out layerTrans);
		if(layerTrans == null)
		{
			Debug.LogError("对应层级的transform不存在:" + layer.ToString());
		}
		
		// Uses the local Instantiate, which keeps the prefab's local transform under the layer
		// root.
		GameObject t_lWnd = Instantiate(obj, layerTrans);
		if (t_lWnd == null)
		{
			return null;
		}
		
		BaseWindow t_lWindow = t_lWnd.GetComponent<BaseWindow>();
		if (t_lWindow == null) 
		{
			return null;
		}
		
		t_lWindow.name = wndName;
		t_lWindow.uiLayer = layer;
		t_lWindow.Create();
		t_lWindow.Hide();
		
		if(addToList)
		{
			m_Windows.Add(wndName, t_lWindow);
		}
		
		GameObject go = t_lWindow.gameObject;
		go.transform.SetSiblingIndex(go.transform.GetSiblingIndex() - 1);//reset sibling index
		return t_lWindow;
	}
	
	public GameObject Instantiate(GameObject prefab, Transform parent){
		if(prefab == null)
			return null;
		// SetParent with worldPositionStays false, followed by copying the prefab's local
		// position, rotation and scale, makes the clone match the prefab's authored local layout.
		GameObject go = UnityEngine.Object.Instantiate(prefab);
		if(parent != null)
		{
			go.transform.SetParent(parent, false);
		}
		go.transform.localPosition = prefab.transform.localPosition;
		go.transform.localRotation = prefab.transform.localRotation;
		go.transform.localScale = prefab.transform.localScale;
		return go;
	}
	private BaseWindow ShowWindow(string windowName, bool isCommon, object[] param, UILayer layer, System.Action<BaseWindow> onCreated){
		BaseWindow wnd = null;
		// The first request loads the prefab from the scene or common UI bundle and creates the
		// window hidden; every call then shows the window with param.
		if(!m_Windows.ContainsKey(windowName)){
			string wndPath = GetWindowPath(windowName, isCommon);
			IBundle bundle = GetBundle(isCommon);
			if(bundle == null){
				Debug.LogErrorFormat("{0} bundle path {1} is null", windowName, wndPath);
				return null;
			}
			GameObject prefab = bundle.LoadAsset<GameObject>(wndPath);
			if(prefab == null){
				Debug.LogErrorFormat("can't find {0} path {1} in bundle {2}", windowName, wndPath, bundle.Name);
				return null;
			}
			wnd = CreateWindow(prefab, windowName, layer);
		}
		else{
			wnd = m_Windows[windowName];
		}
		wnd.Show(param);
		return wnd;
	}
	public BaseWindow ShowCommonWindow(string windowName){
		// Requires a UIConfig row with this name, since its layer is read directly.
		TableRowUIConfig config = GetUIConfigFromName(windowName);
		return ShowCommonWindow(windowName, (UILayer)config.layer);
	}
	public BaseWindow ShowCommonWindow(string windowName, UILayer layer){
		BaseWindow wnd = null;
		// Unlike ShowWindow, this creates or fetches the window without showing it, so the caller
		// decides when to call Show.
		if(!m_Windows.ContainsKey(windowName)){
			string wndPath = GetWindowPath(windowName, true);
			GameObject prefab = GetBundle(true).LoadAsset<GameObject>(wndPath);
			wnd = CreateWindow(prefab, windowName, layer);
		}
		else{
			wnd = m_Windows[windowName];
		}
		return wnd;
	}
	
	public Sprite LoadCharacterSprite(string path, string name){
		IBundle _bundle = GetBundle(false);
		// Concatenates path and name directly, so path must end with its separator: Chars/ and
		// Hero give Chars/Hero.
		GameObject obj = _bundle.LoadAsset<GameObject>(path + name);
		if(obj == null)
		{
			Debug.LogErrorFormat("Can't find {0}", path + name);
			return null;
		}
		// Returns the sprite of the SpriteRenderer on the prefab asset itself, without
		// instantiating it.
		return obj.GetComponent<SpriteRenderer>().sprite;
	}
	}
}
