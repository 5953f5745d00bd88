/*
 * Keeps editor modules in insertion order and looks them up by type.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MatchGame.MapEditor
{
	public class EditorModuleManager {
    
		public List<EditorModuleBase> modules= new List<EditorModuleBase>();
	
		public EditorModuleManager ()
		{

		}
		public void AddModule<T>(T t) where T: EditorModuleBase
		{
			modules.Add (t);
		}
		public T GetModule<T>() where T: EditorModuleBase
		{
			// Returns the first module that is a T, subclasses included, or null if none;
			// RemoveModule likewise removes only that first match.
			for (int i = 0; i < modules.Count; i++) {
				if (modules [i] is T) {
					return (modules [i] as T);
				}
			}
			return null;
		}
		public void RemoveModule<T>() where T: EditorModuleBase{
			T module = this.GetModule<T>();
			if (module != null) {
				modules.Remove (module);
			}
		}
	}
}
