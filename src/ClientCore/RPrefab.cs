/*
 * Singleton helper, reached through TSingleton, that finds, creates and destroys scene objects.
 * Instantiate by path and name sends five fixed folders to asset bundles from Loxodon's
 * AssetBundleManager. Any other path goes to Load, which reads from the RResource base. Either way
 * the result is handed to the prefab-and-parent Instantiate, so a failed load yields null.
 */
using UnityEngine;

namespace ClientCore
{
	public class RPrefab : RResource<RPrefab>
	{
		public const string kPreFabAnimationPath = "Prefabs/Animations";

		public const string kPreFabEffectPath = "Prefabs/Effects/";

		public const string kPreFabMapEditorPath = "Prefabs/MapEditor";

		public const string kPreFabObjectPath = "Prefabs/Objects";

		public const string kPrefabPath = "Prefabs/";

		public const string kPreFabTexturePath = "Prefabs/Textures/";

		public const string kPreFabUIPath = "Prefabs/UI";

		public static RPrefab instance
		{
			get
			{
				return TSingleton<RPrefab>.Singleton;
			}
		}

		private RPrefab()
		{
		}

		public void Destroy(UnityEngine.Object obj)
		{
			UnityEngine.Object.Destroy(obj);
		}

		public GameObject Find(string tagname)
		{
			// Returns null both when no object has the tag and when more than one does.
			GameObject[] array = GameObject.FindGameObjectsWithTag(tagname);
			if (array != null && array.Length == 1)
			{
				return array[0];
			}
			return null;
		}

		/// <summary>
		/// Returns the first tagged object, in array order, whose name matches exactly.
		/// </summary>
		public GameObject Find(string tagname, string name)
		{
			GameObject[] array = GameObject.FindGameObjectsWithTag(tagname);
			if (array != null && array.Length > 0)
			{
				for (int i = 0; i < array.Length; i++)
				{
					if (array[i].gameObject.name == name)
					{
						return array[i];
					}
				}
			}
			return null;
		}

		public GameObject Instantiate(UnityEngine.Object original)
		{
			if (original != null)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(original) as GameObject;
				return gameObject;
			}
			return null;
		}

		public GameObject Instantiate(GameObject prefab, Transform parent)
		{
			if (prefab == null)
			{
				return null;
			}
			GameObject gameObject = UnityEngine.Object.Instantiate(prefab) as GameObject;
			if (parent != null)
			{
				// SetParent with false keeps local values. The three copies below then give the
				// clone the prefab's own local position, rotation and scale under the new parent.
				gameObject.transform.SetParent(parent, false);
			}
			gameObject.transform.localPosition = prefab.transform.localPosition;
			gameObject.transform.localRotation = prefab.transform.localRotation;
			gameObject.transform.localScale = prefab.transform.localScale;
			return gameObject;
		}

		public GameObject Instantiate(UnityEngine.Object original, Transform parent)
		{
			if (original != null)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(original) as GameObject;
				// This overload keeps the world position when parenting and then forces local
				// scale to one.
				gameObject.transform.SetParent(parent);
				gameObject.transform.localScale = Vector3.one;
				return gameObject;
			}
			return null;
		}

		public GameObject Instantiate(string path, string name, Transform parent = null)
		{
			Loxodon.Framework.Contexts.ApplicationContext applicationContext = Loxodon.Framework.Contexts.Context.GetApplicationContext();
			AssetBundleManager service = applicationContext.GetService<AssetBundleManager>();
			GameObject gameObject = null;
			// A trailing slash is trimmed so that kPreFabEffectPath, for example, becomes
			// "Prefabs/Effects" before the checks below.
			if (path.EndsWith("/"))
			{
				path = path.Substring(0, path.Length - 1);
			}
			if (path.Equals("Prefabs/Person"))
			{
				Loxodon.Framework.Bundles.IBundle bundle = service.GetBundle("character/prefabs/person");
				gameObject = bundle.LoadAsset<GameObject>("05.Characters/Prefabs/Person/" + name + ".prefab");
			}
			else if (path.Equals("Prefabs/Models"))
			{
				Loxodon.Framework.Bundles.IBundle bundle2 = service.GetBundle("environment/prefabs/models");
				gameObject = bundle2.LoadAsset<GameObject>("04.Environment/Prefabs/Models/" + name + ".prefab");
			}
			else if (path.Equals("Prefabs/Food"))
			{
				Loxodon.Framework.Bundles.IBundle bundle3 = service.GetBundle("environment/prefabs/food");
				gameObject = bundle3.LoadAsset<GameObject>("04.Environment/Prefabs/Food/" + name + ".prefab");
			}
			else if (path.Equals("Prefabs/CutSence"))
			{
				Loxodon.Framework.Bundles.IBundle bundle4 = service.GetBundle("cutscene");
				gameObject = bundle4.LoadAsset<GameObject>("08.Cutscene/Prefabs/CutSence/" + name + ".prefab");
			}
			else if (path.Equals("Prefabs/PlayerMovePath"))
			{
				Loxodon.Framework.Bundles.IBundle bundle5 = service.GetBundle("cutscene");
				gameObject = bundle5.LoadAsset<GameObject>("08.Cutscene/Prefabs/PlayerMovePath/" + name + ".prefab");
			}
			else
			{
				gameObject = Load(path, name);
			}
			return Instantiate(gameObject, parent);
		}

		public GameObject Instantiate(UnityEngine.Object original, Vector3 position, Quaternion rotation)
		{
			if (original != null)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(original, position, rotation) as GameObject;
				return gameObject;
			}
			return null;
		}

		public GameObject Load(string path, string name)
		{
			// The base Load is given the combined name and the GameObject type. The `as` cast
			// yields null if the result is not a GameObject.
			string name2 = Fullname(path, name);
			return Load(name2, typeof(GameObject)) as GameObject;
		}
	}
}
