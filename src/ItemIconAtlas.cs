/*
 * ScriptableObject of sprites, looked up by name through a case-insensitive scan that returns the
 * first match or null.
 */
using UnityEngine;

public class ItemIconAtlas : ScriptableObject {

	public Sprite[] items;
	
	public Sprite GetByName(string name){
		for(int i = 0; i < items.Length; i ++){
			if(items[i].name.Equals(name, System.StringComparison.CurrentCultureIgnoreCase)){
				return items[i];
			}
		}
		return null;
	}
}
