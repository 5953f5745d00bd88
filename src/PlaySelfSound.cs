/*
 * Plays audio clips handed over by PlaySoundBehaviour state behaviours on this object's Animator,
 * through an AudioSource on the same object. Each frame, while a clip is set, it mutes according
 * to PlayerData's sound setting and applies any fade requested through startPlay or stopPlay.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PlaySelfSound : MonoBehaviour {

	private PlaySoundBehaviour[] Soundbehaviours;

	private AudioSource audiosource;

    [HideInInspector]
    public bool startPlay;
    [HideInInspector]
    public bool stopPlay;
   
	private void Awake()
	{
		audiosource = GetComponent<AudioSource>();

		InitSoundbehaviours();
	}

	private void InitSoundbehaviours()
	{
		// Needs an Animator on the same object; every PlaySoundBehaviour in its controller gets
		// the enter and exit handlers.
		Soundbehaviours = GetComponent<Animator>().GetBehaviours<PlaySoundBehaviour>();
		for (int i = 0; i < Soundbehaviours.Length; i++)
		{			
			Soundbehaviours[i].EnterAction = new Action<AudioClip>(EnterDele);
			Soundbehaviours[i].ExitAction = new Action<AudioClip>(ExitDele);			
		}
	}

    private void Update()
	{
        if (audiosource.clip != null)
		{
			if (PlayerData.instance.isSoundOpen)
            {
                if (audiosource.mute)
                    audiosource.mute = false;
            }
            else
            {
                if (!audiosource.mute)
                    audiosource.mute = true;
            }

            if (startPlay)
            {
                if (audiosource.volume <= 1f)
                {
                    // Fades at 3 volume units per second, so a full fade from 0 to 1 takes about a
                    // third of a second; when 1 is reached the flag is cleared and the volume is
                    // pinned at 1.
                    audiosource.volume += Time.deltaTime * 3;
                }
                if (audiosource.volume >= 1)
                {
                    startPlay = false;
                    audiosource.volume = 1;
                }
            }

            if (stopPlay)
            {
                if (audiosource.volume > 0)
                {
                    audiosource.volume -= Time.deltaTime * 3;
                }

                if (audiosource.volume <= 0)
                {
                    stopPlay = false;
                    audiosource.volume = 0;
                }
            }
        }
    }

    private void EnterDele(AudioClip audio)
	{
        GSoundManager.instance.VolumeCtrl(false);
        audiosource.clip = audio;
		audiosource.Play();
	}

	private void ExitDele(AudioClip audio)
	{
		// Stops only when the exiting clip has the same name as the clip now loaded, so leaving an
		// older state does not cut off a clip that a newer state started.
		if(audio.name.Equals(audiosource.clip.name))
		{
			audiosource.Stop();
            GSoundManager.instance.SetMaxVolume();
        }
	}
}
