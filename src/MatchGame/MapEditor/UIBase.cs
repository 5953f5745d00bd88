/*
 * Wraps a UI GameObject created from a prefab under Prefabs/ and offers setters for its
 * RectTransform.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ClientCore;

namespace MatchGame.MapEditor
{
	public class UIBase
	{
		public GameObject gameObject;
		public UIBase ()
		{
		}
		public void destroy()
		{
			UnityEngine.Object.Destroy (gameObject);
		}
		/// <summary>
		/// Looks the component up on every call.
		/// </summary>
		public RectTransform getTransform()
		{
			return gameObject.GetComponent<RectTransform> ();

		}
		/// <summary>
		/// Loads name from Prefabs/&lt;path&gt;/. It must run before any setter, since they all go
		/// through gameObject.
		/// </summary>
		public virtual void initUI(string path,string name)
		{
			gameObject = TSingleton<RPrefab>.Singleton.Instantiate ("Prefabs/" + path +"/", name);
		}
        public void setAnchorMax(Vector2 max)
        {
            getTransform().anchorMax = max;
        }
		public void setAnchorMin(Vector2 min)
		{
			getTransform().anchorMin = min;
		}
		public void setParent(Transform parent)
		{
			getTransform().SetParent(parent);
		}
		public void setPosition(Vector3 position)
		{
			getTransform ().localPosition = position;
		}
		public void setScale(Vector3 scale)
		{
			getTransform ().localScale = scale;
		}
		public void setSizeDelta(Vector2 sizeDelta)
		{
			getTransform ().sizeDelta = sizeDelta;
		}
        public void setPivot(Vector2 pivot)
        {
            getTransform().pivot = pivot;
        }
	}
}
