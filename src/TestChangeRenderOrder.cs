using UnityEngine;

public class TestChangeRenderOrder : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	public Renderer render;
	public int order;
	// Update is called once per frame
	void Update () {
		if (render != null) {
			render.sortingOrder = order;
		}
	}
}
