/*
 * Uses guideId as a row key in four lookups: N shows the NewbieGuide window with its
 * NewbieGuideTable row, and S sets it as the current guide in GuideManager.
 */
using UnityEngine;
using ClientCore;
public class TestNewbieGuide : MonoBehaviour 
{
	/// <summary>
	/// A missing id makes every table lookup below fail on the matching key.
	/// </summary>
	public int guideId = 3;
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.N))
		{
			TableNewbieGuide table = TSingleton<TableDB>.Singleton.NewbieGuideTable[guideId];

			UIManager.instance.ShowWindow("NewbieGuide",new object[]{table},UILayer.Guide,null,true);
		}

		if(Input.GetKeyDown(KeyCode.S))
		{
			Debug.Log("Set Guide");
			GuideManager.instance.SetGuide(guideId);		

		}

			if(Input.GetKeyDown(KeyCode.B))
			{
				// B loads the story character named by the StoryPointTable row's m_AniName and
				// m_DialogId.
				MapObjectManager.instance.LoadStoryPersonWithStoryID(TSingleton<TableDB>.Singleton.StoryPointTable[guideId].m_AniName,TSingleton<TableDB>.Singleton.StoryPointTable[guideId].m_DialogId);
			}

			if(Input.GetKeyDown(KeyCode.E))
			{
				// E does the same from StoryPointExtraTable, so one id can test both story tables.
				MapObjectManager.instance.LoadStoryPersonWithStoryID(TSingleton<TableDB>.Singleton.StoryPointExtraTable[guideId].m_AniName,TSingleton<TableDB>.Singleton.StoryPointExtraTable[guideId].m_DialogId);
			}
	}
}
