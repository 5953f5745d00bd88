/*
 * Unity's Start creates the editor's EditorMain; the reference is not kept.
 */
using UnityEngine;

namespace MatchGame.MapEditor
{
	public class EditorEntry : MonoBehaviour
	{
		private void Start()
		{
			new EditorMain();
		}
	}
}
