/*
 * Builds the level-select list. A coroutine loads Levels/1.txt, 2.txt and onward from
 * StreamingAssets until a load fails, then adds one button per level found. Clicking a button
 * saves the current level for the test load, sets the user level to that button's number and opens
 * StartLevel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using ClientCore;
/// <summary>
/// 选择关卡
/// </summary>
public class ChooseLevel : MonoBehaviour {

	public ScrollRect scrollview;

	public RectTransform content;

	public GameObject myImage;

	private ArrayList list;

	// Use this for initialization
	void Start () {

		getLevelAndroid();
	}

	IEnumerator getAndroidLevel(){
		int i = 1;
		// Levels must be numbered without gaps from 1: with 1.txt, 2.txt and 4.txt, the error on
		// 3.txt ends the loop, so only levels 1 and 2 are listed.
		while(true){
			string filePath = Application.streamingAssetsPath + "/Levels/" + i + ".txt";
			
			WWW www = new WWW(filePath);
			
			yield return www;
			if ( www.isDone )
			{
				if ( www.error == null )
				{
                    list.Add(i);
                    i++;
                    www.Dispose();
				}
				else
				{
                    www.Dispose();
                    ShowLevel();
                    break;
				}
			}
		}
	}
	
	string getLevelPath(string filePath){
		return filePath;
	}
	
	/**
	 *   获取场景
	 *   在编辑器场景下进行测试
	 * */
	void getLevelEditor(){
		
		list = MatchGame.MapEditor.EditorFileUtils.getDirecotryInfo(getLevelPath(PathUtils.LevelsWWWPath), ".txt", string.Empty);
		
	}
	
	
	/***
	 *   获取场景路径
	 *   在Android端调用
	 * **/
	void getLevelAndroid(){
        list = new ArrayList();
        StartCoroutine(getAndroidLevel());
	}

	void ShowLevel(){
		for(int i = 0; i < list.Count; i++){
			GameObject image = GameObject.Instantiate(myImage);
			image.transform.SetParent(content);
			image.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
			image.transform.Find("Text").GetComponent<Text>().text = list[i].ToString();
			image.GetComponent<Button>().onClick.AddListener(()=>{
                PlayerData.instance.LoadTest = true;
                PlayerData.instance.LoadTestLevel = GameRecord.User.level;
                // The level number is read back from the button's label, which holds the list
                // value set above.
                GameRecord.User.level = System.Convert.ToInt32(image.transform.Find("Text").GetComponent<Text>().text);
                UIManager.Singleton.ShowWindow("StartLevel", new UnityEngine.Object[0], UILayer.Popup, null, true);
			});
		}
		// The height is the cell height times the count, so 10 levels of 100-unit cells give 1000.
		content.sizeDelta = new Vector2(0, content.GetComponent<GridLayoutGroup>().cellSize.y * list.Count);
	}
}
