/*
 * The device launcher. It survives scene loads and does the same setup as the editor launcher, but
 * registers GameStateService as the IStateService. On Start it subscribes to Firebase Cloud
 * Messaging message and token events, which only write to the log, and then switches to the Start
 * state. Each frame it ticks TimerHeap and then updates the current state. The Home key sends a
 * logger stat event. Pause and quit events are passed on to the state service.
 */
using UnityEngine;
using SharpCore.SR;
using Loxodon.Framework.Contexts;
using Loxodon.Framework.Services;
using UIFramework;
using ClientCore;
using Firebase.Messaging;
using Firebase;
using swx.util;

public class GameLauncher : MonoBehaviour {

    /// <summary>
    /// 客户端管理器
    /// </summary>
    private ClientCore.ClientManager _client;
    
    protected BaseStateService _gameState;
    
	// Use this for initialization
	void Awake () {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        DontDestroyOnLoad(gameObject);

        LeanTween.init(1500);
   

        LoggerHelper.Info("StartLogger", false);

        // Unity logging is turned off outside debug builds, so the Debug.Log calls below produce
        // output only in debug builds.
        Debug.logger.logEnabled = Debug.isDebugBuild;
        if (Debug.isDebugBuild)
        {
            SRDebug.Init();
        }

        ApplicationContext contextM = Context.GetApplicationContext();
        _gameState = new GameStateService();
        contextM.GetContainer().Register<IStateService>(_gameState);
    }

    private void FirebaseMessaging_TokenReceived(object sender, TokenReceivedEventArgs e)
    {
        UnityEngine.Debug.Log("Token:"+e.Token);
    }

    // Use this for initialization
    void Start () {

        // The Firebase handlers are attached before the Start state is entered.
        RegisterFirebaseMessage();
        FirebaseMessaging.TokenReceived += FirebaseMessaging_TokenReceived;
        _gameState.ChangeState(StateType.Start);
    }

    private void CleanNotification()
    {
    }

    // Update is called once per frame
    private void Update () {

        // Timers are ticked before the state update, so callbacks due this frame run before the
        // state's own Update.
        SharpCore.TimerHeap.Tick();

        _gameState.Update();

        // GetKeyDown is true only on the frame the key goes down, so holding the key sends one
        // event.
        if (Input.GetKeyDown(KeyCode.Home))
        {
            StatManager.instance.OperateEvent(StatManager.StatOPEvent.logger);
        }

	}

    private void RegisterFirebaseMessage()
    {
        FirebaseMessaging.MessageReceived += FirebaseMessaging_MessageReceived;

    }

    private void FirebaseMessaging_MessageReceived(object sender, MessageReceivedEventArgs e)
    {
        // Only logs the sender, message id, title and body; the message causes no game action.
        Debug.Log("From: " + e.Message.From);
        Debug.Log("Message ID: " + e.Message.MessageId);
        if (e.Message.Notification != null)
        {
            Debug.Log("Message Title:" + e.Message.Notification.Title);
            Debug.Log("Message Notification:" + e.Message.Notification.Body);
        }

    }

    private static void NotificationMessage(string message)
    {
    }



    /// <summary>
    /// Unity calls this with true when the app goes to the background and false when it returns;
    /// the value is passed on unchanged.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        _gameState.OnApplicationPause(pause);
    }

    void OnApplicationQuit()
    {
        _gameState.OnApplicationQuit();
    }
}
