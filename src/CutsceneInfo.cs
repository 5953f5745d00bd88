/*
 * Pairs a cutscene with its type so both travel together.
 */
using UnityEngine;
using CinemaDirector;

public class CutsceneInfo
{
	public Cutscene cutscene;
	public CutsceneType cutsceneType;
}
