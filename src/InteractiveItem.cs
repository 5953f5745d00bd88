/*
 * Registers itself by InteractiveID in Start and unregisters in OnDestroy; PlayAni(0) hides its
 * object, any other value activates each direct child.
 */
using ClientCore;
using UnityEngine;

public class InteractiveItem : MonoBehaviour
{
	public int InteractiveID;

	private void Start()
	{
		TSingleton<InteractiveController>.Singleton.AddItem(InteractiveID, this);
	}

	private void OnDestroy()
	{
		TSingleton<InteractiveController>.Singleton.RemoveItem(InteractiveID);
	}

	public void PlayAni(int _ani)
	{
		if (_ani == 0)
		{
			base.gameObject.SetActive(false);
			return;
		}
		foreach (Transform item in base.transform)
		{
			item.gameObject.SetActive(true);
		}
	}
}
