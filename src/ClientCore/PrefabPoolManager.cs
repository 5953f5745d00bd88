/*
 * Keeps reusable GameObject pools keyed by prefab type and name, so pieces, effects and textures
 * are spawned and returned instead of created and destroyed each time. Init must run before any
 * spawn, despawn, preload or ClearMap call, because it creates the per-type dictionaries those
 * methods index. Preload methods fill pools from asset bundles, SpawnObject builds a pool from a
 * type-specific path on a miss, and despawning resets an object and returns it to its pool or
 * destroys it.
 */
using UnityEngine;
using System.Collections.Generic;
using Loxodon.Framework.Contexts;

namespace ClientCore
{
	public class PrefabPoolManager : TSingleton<PrefabPoolManager>
	{
		private PrefabPoolManager ()
		{
		}

		private Dictionary<string,PrefabPool> animations = new Dictionary<string, PrefabPool> ();

		private Dictionary<string,PrefabPool> mapEffects = new Dictionary<string, PrefabPool> ();

		private Dictionary<int,PrefabPool> mapSprite = new Dictionary<int,PrefabPool> ();

		private Dictionary<string, Sprite> _pieceSprite = new Dictionary<string, Sprite> ();

		/// <summary>
		/// Holds one dictionary per PREFAB_TYPE, indexed by (int)type and keyed by the
		/// GetPrefabName form. The slots stay null until Init.
		/// </summary>
		private Dictionary<string, PrefabPool>[] prefabPools = new Dictionary<string, PrefabPool> [3];

		private bool bInit, bMapInit;

		/// <summary>
		/// Clears state a pooled object could carry into its next spawn. Pieces and textures lose
		/// their tweens and get their child sprite tint set back to white. Effects stop the
		/// particle system on the root, or else on the first child that has one.
		/// </summary>
		private static void _ResetOnDespawn (PREFAB_TYPE type, GameObject prefab)
		{
			if (prefab != null) {
				switch (type) {
					case PREFAB_TYPE.PIECE:
					case PREFAB_TYPE.TEXTURE:
						LeanTween.cancel (prefab, true);
						SpriteRenderer spriteRenderer = prefab.GetComponentInChildren<SpriteRenderer> ();
						if (spriteRenderer != null) {
							spriteRenderer.color = Color.white;
						}
						break;
					case PREFAB_TYPE.EFFECT:
						ParticleSystem particleSystem = prefab.GetComponent<ParticleSystem> ();
						if (particleSystem == null) {
							particleSystem = prefab.GetComponentInChildren<ParticleSystem> ();
						}
						if (particleSystem != null) {
							particleSystem.Stop ();
						}
						break;
				}
			}
		}

		/// <summary>
		/// Every pool is destroyed before its dictionary is cleared. bInit stays true, so the
		/// emptied dictionaries are reused without calling Init again.
		/// </summary>
		public void ClearMap ()
		{
			for (int i = 0; i < prefabPools.Length; ++i) {
				using (var e = prefabPools [i].GetEnumerator()) {
					while (e.MoveNext()) {
						var pair = e.Current;
						pair.Value.Destroy (true);
					}
				}
				prefabPools [i].Clear ();
			}

			using (var e = mapSprite.GetEnumerator()) {
				while (e.MoveNext()) {
					var pair = e.Current;
					pair.Value.Destroy (true);
				}
			}
			mapSprite.Clear ();
		
			using (var e = animations.GetEnumerator()) {
				while (e.MoveNext()) {
					var pair = e.Current;
					pair.Value.Destroy (true);
				}
			}
			animations.Clear ();

			using (var e = mapEffects.GetEnumerator()) {
				while (e.MoveNext()) {
					var pair = e.Current;
					pair.Value.Destroy (true);
				}
			}
			mapEffects.Clear ();

			bMapInit = false;
		
			GameObject obj = GameObject.Find ("_PrefabPoolInstance");
			if (obj != null) {
				GameObject.Destroy (obj);
			}
		}

		public void DespawnIsDestroyGo (string prefabName, PREFAB_TYPE type)
		{
			if (type < PREFAB_TYPE.MAX_NUM && prefabPools [(int)type].ContainsKey (GetPrefabName (prefabName))) {
				prefabPools [(int)type] [GetPrefabName (prefabName)].DespawnIsDestroy ();
			}
		}

		public void DespawnObject (GameObject prefab, PREFAB_TYPE type)
		{
			DespawnObject (prefab.name, type, prefab);
		}

		/// <summary>
		/// Finds the pool by the object's current name after GetPrefabName, so an object whose name
		/// no longer matches is destroyed instead. Types other than these three are only reset.
		/// </summary>
		private void DespawnObject (string prefabName, PREFAB_TYPE type, GameObject prefab)
		{
			_ResetOnDespawn (type, prefab);
			switch (type) {
				case PREFAB_TYPE.PIECE:
				case PREFAB_TYPE.TEXTURE:

					if (prefabPools [(int)type].ContainsKey (GetPrefabName (prefabName))) {
						prefabPools [(int)type] [GetPrefabName (prefabName)].Despawn (prefab, false);
					} else {
						GameObject.Destroy(prefab);
					}
					break;

				case PREFAB_TYPE.EFFECT:
					if (prefabPools [(int)type].ContainsKey (GetPrefabName (prefabName))) {
						prefabPools [(int)type] [GetPrefabName (prefabName)].Despawn (prefab, true);
					} else {
						GameObject.Destroy(prefab);
					}
					break;
			}
		}

		public void DesSpawnAnimation (GameObject obj)
		{
			// These two despawn methods look up the raw object name, without GetPrefabName, and
			// destroy objects that have no matching pool.
			if (obj != null) {
				if (!animations.ContainsKey (obj.name)) {
					GameObject.Destroy (obj);
				} else {
					animations [obj.name].Despawn (obj, true);
				}
			}
		}

		public void DesSpawnEffect (GameObject obj)
		{
			if (obj != null) {
				if (!mapEffects.ContainsKey (obj.name)) {
					GameObject.Destroy (obj);
				} else {
					mapEffects [obj.name].Despawn (obj, true);
				}
			}
		}

		public GameObject GetAnimation (string name)
		{
			return null;
		}

		public GameObject GetMapEffect (string name)
		{
			// Creates a one-object pool from Prefabs/UI the first time a name is requested, then
			// spawns from it.
			if (!mapEffects.ContainsKey (name)) {
				PrefabPool pool = new PrefabPool ("Prefabs/UI", name, 1, true);
				mapEffects.Add (name, pool);
			}

			if (!mapEffects.ContainsKey (name)) {
				return null;
			} else {
				return mapEffects [name].Spawn ();
			}
		}

		public Sprite GetMapSprite (int mapID)
		{
			return null;
		}

		public Dictionary<string, PrefabPool> GetPoolByType (PREFAB_TYPE type)
		{
			// Returns the live dictionary, so changes made by callers affect the manager's pools.
			if (type >= PREFAB_TYPE.MAX_NUM) {
				return null;
			} else {
				return prefabPools [(int)type];
			}
		}

		public string GetPrefabName (string prefabName)
		{
			// Example: Effects/Boom becomes Effects_Boom. The typed pools store their keys in this
			// form.
			return prefabName.Replace ("/", "_");
		}

		/// <summary>
		/// 初始化实例获得pool管理器等级
		/// </summary>
		public void Init ()
		{
			if (!bInit) {
				bInit = true;
				for (int i = 0; i < prefabPools.Length; ++i) {
					prefabPools [i] = new Dictionary<string, PrefabPool> ();
				}
			}
		}
	
		public void InitMap ()
		{
		}

		public GameObject SpawnObject (string prefabName, PREFAB_TYPE type, int preloadCount = 1)
		{
			if (type < PREFAB_TYPE.MAX_NUM) {
				string path;
				PrefabPool pool;

				string prefabNameTmp = GetPrefabName (prefabName);

				// On a miss, a pool holding preloadCount objects is built from the folder for the
				// type, registered under the normalized name, and spawned from. For pieces, the
				// child sprite of the spawned object is cached under the raw name for
				// GetPieceSprite.
				if (prefabPools [(int)type].ContainsKey (prefabNameTmp)) {
					return prefabPools [(int)type] [prefabNameTmp].Spawn ();
				} else {
					Debug.LogFormat ("Can't find {0} in pool", prefabName);
				}

				path = string.Empty;
				switch (type) {
					case PREFAB_TYPE.PIECE:
						path = "02.Piece/Prefabs/Element/";
						break;
					case PREFAB_TYPE.EFFECT:
						path = "06.Effects/Prefabs/Eliminate/";
						break;
					case PREFAB_TYPE.TEXTURE:
						path = "Prefabs/Textures/";
						break;
					case PREFAB_TYPE.Character:
						path = "Prefabs/Models/Character";
						break;
				}

				pool = new PrefabPool (path, prefabName, preloadCount, false);
				prefabPools [(int)type].Add (prefabNameTmp, pool);

				GameObject go = prefabPools [(int)type] [prefabNameTmp].Spawn ();

				if (type == PREFAB_TYPE.PIECE && !_pieceSprite.ContainsKey (prefabNameTmp)) {
					_pieceSprite [prefabName] = go.GetComponentInChildren<SpriteRenderer> ().sprite;
				}

				return go;
			}

			return null;
		}

		public Sprite GetPieceSprite (string prefabName)
		{
			// On a cache miss, spawns a piece through SpawnObject, which usually fills the cache,
			// and otherwise reads the sprite from that object.
			if (!_pieceSprite.ContainsKey (prefabName)) {
				GameObject go = SpawnObject (prefabName, PREFAB_TYPE.PIECE);
				if (!_pieceSprite.ContainsKey (prefabName)) {
					_pieceSprite [prefabName] = go.GetComponentInChildren<SpriteRenderer> ().sprite;
				}
			}

			return _pieceSprite [prefabName];
		}

		public void PreLoadEffect (string prefabName, int preloadCount, EffectType effectType)
		{
			// The bundle path ends in the lowercased effect type, while the asset path keeps its
			// case. A missing asset only logs a warning and adds no pool, so a later SpawnObject
			// builds one from the default effect folder.
			if (!prefabPools [(int)PREFAB_TYPE.EFFECT].ContainsKey (GetPrefabName (prefabName))) {
				ApplicationContext context = Context.GetApplicationContext ();
				AssetBundleManager bundleMgr = context.GetService<AssetBundleManager> ();
				var bundle = bundleMgr.GetBundle ("effect/prefabs/" + effectType.ToString ().ToLower ());

				var effect = bundle.LoadAsset<GameObject> ("06.Effects/Prefabs/" + 
					effectType.ToString () + "/" + prefabName + ".prefab");
			
				if (effect != null) {
					PrefabPool pool = new PrefabPool (prefabName, effect, preloadCount, false, effectType);
					prefabPools [(int)PREFAB_TYPE.EFFECT].Add (GetPrefabName (prefabName), pool);
				} else {
					Debug.LogWarningFormat ("Preload effect {0} error ", prefabName);
				}
			}
		}

		public void PreLoadPiece (string prefabName, int preloadCount)
		{
			// Does nothing if a pool already exists. Otherwise loads the piece from the element
			// bundle and registers its pool under the normalized name.
			if (!prefabPools [(int)PREFAB_TYPE.PIECE].ContainsKey (GetPrefabName (prefabName))) {
				ApplicationContext context = Context.GetApplicationContext ();
				AssetBundleManager bundleMgr = context.GetService<AssetBundleManager> ();
				var bundle = bundleMgr.GetBundle ("piece/prefabs/element");

				var piece = bundle.LoadAsset<GameObject> ("02.Piece/Prefabs/Element/" + prefabName + ".prefab");

				if (piece != null) {
					PrefabPool pool = new PrefabPool (piece, preloadCount, false);
					prefabPools [(int)PREFAB_TYPE.PIECE].Add (GetPrefabName (prefabName), pool);
				} else {
					Debug.LogWarningFormat ("Preload effect {0} error ", prefabName);
				}
			}
		}
	}
}
