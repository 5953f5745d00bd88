/*
 * On Start, makes the attached Button load the scene named by sceneName; if there is no Button or
 * the name is empty, no listener is added.
 */
using UnityEngine;
using UnityEngine.UI;

public class switch_scenes : MonoBehaviour {

	public string sceneName = string.Empty;

	// Use this for initialization
	void Start () {

		Button button = this.GetComponent<Button>();
		if (button != null && sceneName != string.Empty) 
		{
			button.onClick.AddListener(() =>
				{
					Application.LoadLevel(sceneName);
				});
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
