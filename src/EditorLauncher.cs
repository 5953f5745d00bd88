/*
 * An editor launcher object that survives scene loads and stops the screen from sleeping. It sets
 * LeanTween up for 1500 tweens and turns on logging and SRDebug only in debug builds. It registers
 * an EditorStateService as the application's IStateService, switches to the Start state on Start,
 * and then updates the current state every frame.
 */
using UnityEngine;
using SharpCore.SR;
using swx.util;
using Loxodon.Framework.Contexts;

public class EditorLauncher : MonoBehaviour {

    protected BaseStateService _gameState;
    
    // Use this for initialization
    void Awake()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        DontDestroyOnLoad(gameObject);

        LeanTween.init(1500);
   

        LoggerHelper.Info("StartLogger", false);

        Debug.logger.logEnabled = Debug.isDebugBuild;
        if (Debug.isDebugBuild)
        {
            SRDebug.Init();
        }

        ApplicationContext contextM = Context.GetApplicationContext();
        _gameState = new EditorStateService();
        // Registration in Awake makes IStateService resolvable before any object's Start runs. By
        // this point the constructor has already entered the Init state.
        contextM.GetContainer().Register<IStateService>(_gameState);
    }
    // Use this for initialization
    void Start () {
        _gameState.ChangeState(StateType.Start);
    }

    // Update is called once per frame
    public void Update () {

        _gameState.Update();
       
    }

   
}
