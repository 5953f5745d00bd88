/*
 * At startup, spawns the path prefab named PathName and hands its PathManager to the attached
 * splineMove. It then sets the speed and starts the movement.
 */
using UnityEngine;
using SWS;
using ClientCore;
/// <summary>
/// 车路径移动
/// </summary>
public class CarMoveAi : MonoBehaviour {

	public string PathName;
    public int speed;
	// Use this for initialization
	void Start () {
        MoveCar();
	}

    private void MoveCar()
    {
        GameObject road = RPrefab.instance.Instantiate("Prefabs/PlayerMovePath/", PathName, null);
        this.transform.GetComponent<splineMove>().pathContainer = road.GetComponent<PathManager>();
        this.transform.GetComponent<splineMove>().speed = speed;
        this.transform.GetComponent<splineMove>().StartMove();
    }
}
