/*
 * Keeps one registry from integer IDs to InteractiveItem components so that other code can fetch
 * an item by its ID. Items register and unregister themselves, and the first item stored under an
 * ID keeps that ID.
 */
using System.Collections.Generic;
using System.Text;
using ClientCore;
using UnityEngine;

public class InteractiveController : TSingleton<InteractiveController>
{
	private Dictionary<int, InteractiveItem> interactiveItems;

	private InteractiveController()
	{
		interactiveItems = new Dictionary<int, InteractiveItem>();
	}

	public void AddItem(int _itemID, InteractiveItem _component)
	{
		// A later item with an ID that is already taken is not stored; instead a log line names
		// both objects along with their world positions.
		if (!interactiveItems.ContainsKey(_itemID))
		{
			interactiveItems.Add(_itemID, _component);
		}
		else
		{
			StringBuilder stringBuilder = new StringBuilder("ID已存在，冲突的物体为：");
			stringBuilder.Append(_component.name);
			stringBuilder.Append(_component.transform.position);
			stringBuilder.Append("<->");
			stringBuilder.Append(interactiveItems[_itemID].name);
			stringBuilder.Append(interactiveItems[_itemID].transform.position);
			Debug.Log(stringBuilder);
		}
	}

	public InteractiveItem GetGameObject(int _itemID)
	{
		if (interactiveItems.ContainsKey(_itemID))
		{
			return interactiveItems[_itemID];
		}
		// An unknown ID yields null, so callers must check the result before using it.
		return null;
	}

	public void RemoveItem(int _itemID)
	{
		if (interactiveItems.ContainsKey(_itemID))
		{
			interactiveItems.Remove(_itemID);
		}
	}

	public void OnDestroy()
	{
		interactiveItems.Clear();
	}
}
