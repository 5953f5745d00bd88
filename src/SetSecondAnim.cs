/*
 * Finds the building tied to the reward id of the user's current story point and sets its Animator
 * "Recover" integer to 1. Any failure along the way is caught and printed, so the cutscene carries
 * on.
 */
using CinemaDirector;
using ClientCore;
using UnityEngine;

[CinemaDirector.CutsceneItem("Match3", "SetSecondAnim", CinemaDirector.CutsceneItemGenre.GlobalItem)]
public class SetSecondAnim : CinemaCamearaEvent
{
    /// <summary>
    /// 根据剧情id的雕像ID来设置动画
    /// </summary>
    public override void Trigger()
	{
		try
		{
			MapObject graven = MapObjectManager.instance.GetMapObject (TSingleton<TableDB>.Singleton.StoryPointTable [GameRecord.User.progressPlot].m_RewardId + (int)MapType.Building);
		    graven.GetComponent<Animator> ().SetInteger ("Recover", 1);
		}
		catch
		{
			print ("设置二次动画出错！");
		}
	}
}
