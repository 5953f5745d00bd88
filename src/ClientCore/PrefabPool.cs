/*
 * A pool of copies of one prefab. Spawn hands out an idle copy (or a new one), active and named after
 * the pool's key, so PrefabPoolManager finds the pool again from the object's name on despawn; a reused
 * copy gets the prefab's scale and rotation back. Despawn deactivates the copy and keeps it for reuse
 * (moving it under the pool root when asked); after DespawnIsDestroy, despawned copies are destroyed
 * instead. Idle copies live under the "_PrefabPoolInstance" object (UI pools: under m_UIRootInstance).
 */
using System.Collections.Generic;
using UnityEngine;

namespace ClientCore
{
	public class PrefabPool
	{
		public static GameObject m_UIRootInstance;

		private const string ROOT_NAME = "_PrefabPoolInstance";

		private string _name;
		private GameObject _prefab;
		private bool _isUI;
		private bool _despawnIsDestroy;
		private Queue<GameObject> _idle = new Queue<GameObject>();

		/// <summary>
		/// Loads the prefab at path + name through Resources.
		/// </summary>
		public PrefabPool(string path, string name, int preload, bool isUI)
		{
			string fullPath = path.EndsWith("/") ? path + name : path + "/" + name;
			Init(name, Resources.Load<GameObject>(fullPath), preload, isUI);
		}

		public PrefabPool(string name, GameObject prefab, int preload, bool isUI, EffectType effectType)
		{
			Init(name, prefab, preload, isUI);
		}

		public PrefabPool(GameObject prefab, int preload, bool isUI)
		{
			Init(prefab != null ? prefab.name : string.Empty, prefab, preload, isUI);
		}

		private void Init(string name, GameObject prefab, int preload, bool isUI)
		{
			_name = name;
			_prefab = prefab;
			_isUI = isUI;
			if (_prefab == null)
			{
				Debug.LogWarningFormat("PrefabPool: no prefab for {0}", name);
				return;
			}
			for (int i = 0; i < preload; i++)
			{
				GameObject go = CreateCopy();
				go.SetActive(false);
				go.transform.SetParent(GetRoot().transform);
				_idle.Enqueue(go);
			}
		}

		private GameObject CreateCopy()
		{
			GameObject go = _prefab != null ? Object.Instantiate(_prefab) : new GameObject();
			go.name = _name;
			return go;
		}

		private GameObject GetRoot()
		{
			if (_isUI && m_UIRootInstance != null)
				return m_UIRootInstance;
			GameObject root = GameObject.Find(ROOT_NAME);
			if (root == null)
			{
				root = new GameObject(ROOT_NAME);
			}
			return root;
		}

		public GameObject Spawn()
		{
			GameObject go = null;
			while (go == null && _idle.Count > 0)
			{
				go = _idle.Dequeue();
			}
			if (go == null)
			{
				go = CreateCopy();
			}
			else if (_prefab != null)
			{
				// A reused copy looks like a new one again.
				go.transform.localScale = _prefab.transform.localScale;
				go.transform.localRotation = _prefab.transform.localRotation;
			}
			go.name = _name;
			go.SetActive(true);
			return go;
		}

		public void Despawn(GameObject go, bool backToRoot)
		{
			if (go == null)
				return;
			if (_despawnIsDestroy)
			{
				Object.Destroy(go);
				return;
			}
			go.SetActive(false);
			if (backToRoot)
			{
				go.transform.SetParent(GetRoot().transform);
			}
			if (!_idle.Contains(go))
			{
				_idle.Enqueue(go);
			}
		}

		/// <summary>
		/// From now on despawned copies are destroyed, and the idle ones go at once.
		/// </summary>
		public void DespawnIsDestroy()
		{
			_despawnIsDestroy = true;
			Destroy(true);
		}

		/// <summary>
		/// Drops the idle copies, destroying them when asked.
		/// </summary>
		public void Destroy(bool destroyObjects)
		{
			if (destroyObjects)
			{
				foreach (GameObject go in _idle)
				{
					if (go != null)
						Object.Destroy(go);
				}
			}
			_idle.Clear();
		}

		public IEnumerable<GameObject> GetQuere()
		{
			return _idle;
		}
	}
}
