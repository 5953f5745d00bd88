/*
 * Shows the "BeginGame" window, which then loads the bundles, the tables and the hall. Nothing is
 * loaded yet at this point, so the window comes through UIManager.LoadWindow (bundle resources by
 * asset path) on a non-popup layer. When the logo scene is up, the window waits for the logo's
 * "LogoFadeOut" message. The sound manager is made here so that its Start has run before the hall
 * switches the sounds.
 */
using System;
using ClientCore;
using SharpCore.Messaging;
using UnityEngine;

public class StartGameState : BaseGameState
{
    private IDisposable _logoFadeOut;

    public override void Enter()
    {
        CreateSoundManager();
        if (UnityEngine.Object.FindObjectOfType<LogoComponent>() != null)
        {
            _logoFadeOut = Messenger.Default.Subscribe<object>("LogoFadeOut", (sender) => ShowBeginGame());
        }
        else
        {
            ShowBeginGame();
        }
    }

    public override void Exit()
    {
        if (_logoFadeOut != null)
        {
            _logoFadeOut.Dispose();
            _logoFadeOut = null;
        }
    }

    private void ShowBeginGame()
    {
        UIManager.instance.LoadWindow("BeginGame", UILayer.Loading, (wnd) => wnd.Show(null));
    }

    /// <summary>
    /// GSoundManager plays music and effects through its two AudioSources and carries the
    /// AudioListener that the map camera moves, all set up in the inspector in the game; a manager
    /// made from code gets them here.
    /// </summary>
    public static void CreateSoundManager()
    {
        GSoundManager sound = GSoundManager.instance;
        if (sound.music == null)
            sound.music = sound.gameObject.AddComponent<AudioSource>();
        if (sound.sound == null)
            sound.sound = sound.gameObject.AddComponent<AudioSource>();
        if (sound.GetComponentInChildren<AudioListener>() == null)
        {
            GameObject listener = new GameObject("AudioListener");
            listener.AddComponent<AudioListener>();
            listener.transform.SetParent(sound.transform, false);
        }
    }
}
