/*
 * Stores the restaurant Maria is in on PlayerData as its enum number, from Hotdog 1 to Japan 4.
 */
using UnityEngine;
using CinemaDirector;
using ClientCore;

[CutsceneItem("Match3","SetMariaResInt",CutsceneItemGenre.ActorItem)]
public class SetMariaResInt : CinemaActorEvent {
	public enum Restaurant{
		Hotdog = 1,
		Simple = 2,
		French = 3,
		Japan = 4,
	}
	public Restaurant restaurant = Restaurant.Simple;
	public override void Trigger (GameObject Actor){
		PlayerData.instance.MariaInRestaurantNow = (int)restaurant;
	}
}
