/*
 * Pauses the cutscene while the "BuyTaskBox" popup shows the current story section's name and
 * picture. It resumes when the window closes, because OnClose invokes the Cutscene.Play callback.
 * After ShowTime seconds, a coroutine closes the box if its Animator is still enabled.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using CinemaDirector;
using ClientCore;
using TableConfig;
using UnityEngine.UI;

[CutsceneItem("Match3_UI","BuyTaskUI",CutsceneItemGenre.GlobalItem)]
public class ShowBuyTaskUI : CinemaCamearaEvent
{
		public float ShowTime = 3.0f;
    public override void Trigger ()
	{
		System.Action stopStory = Cutscene.Play;
		UIBuyTaskBox box =(UIBuyTaskBox)TSingleton<UIManager>.Singleton.ShowWindow("BuyTaskBox", new object[] { stopStory }, UILayer.Popup, null, false);
		StartCoroutine (closeit (() => {
				if (box.GetComponent<Animator> ().enabled) {//UI未关闭，则强制关闭
					box.Close ();
				}
		}));
		Cutscene.Pause ();
	}
	IEnumerator closeit(Action action)
	{
		yield return new WaitForSeconds (ShowTime);
		action ();
	}
}
public class UIBuyTaskBox : BaseWindow
{
	public Text Name;
	public Image Pic;
	private System.Action OnEnd;
	protected override void OnShow(params object[] param)
	{

		base.OnShow(param);
		if (param [0] != null)
			OnEnd = (System.Action)param [0];
		Name.text = TSingleton<TableDB>.Singleton.StoryPointTable [GameRecord.User.progressPlot].m_SectionName;
		// The path adds the section picture name to the folder and ".png", so a name "p1" loads
		// "03.UI/Sprites/Plot/p1.png" from the "ui/sprites/plot" bundle, and SetNativeSize then
		// matches the image to the sprite.
		String picName = "03.UI/Sprites/Plot/" + TSingleton<TableDB>.Singleton.StoryPointTable [GameRecord.User.progressPlot].m_SectionPic + ".png";

		Pic.sprite = base.LoadSprite ("ui/sprites/plot", picName);
		Pic.SetNativeSize ();

	}

	protected override void OnHide()
	{
		base.OnHide();
	}

	protected override void OnClose()
	{
		base.OnClose ();
	   OnEnd.Invoke ();
	}
}
