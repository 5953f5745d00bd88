/*
 * Stores the chosen instrument on PlayerData as its enum number, so Panio saves 169, Cello 170 and
 * Accordion 171.
 */
using UnityEngine;
using CinemaDirector;
using ClientCore;
using Loxodon.Framework.Contexts;

[CutsceneItem("Match3","SetBrunoAI",CutsceneItemGenre.GlobalItem)]
public class SetBrunoAI : CinemaCamearaEvent {
	public enum MusicalInstrumentType
	{
		Panio = 169,
		Cello = 170,
		Accordion = 171,
	}
	public MusicalInstrumentType musicalInstrumentType = MusicalInstrumentType.Panio;
	public override void Trigger(){
		PlayerData.instance.BrunoInstrumentType = (int)musicalInstrumentType;
	}
}
