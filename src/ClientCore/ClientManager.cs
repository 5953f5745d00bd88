/*
 * Boots the client services and then drives them every frame. The constructor fetches and
 * initialises the singletons in order, logs whether each one exists, builds the in-app purchase
 * product list from the IAP table and passes it to IAPManager. StartGame sets _isStart and
 * initialises the player-resource managers. Update then ticks the scene, time and stamina on every
 * frame, and only after StartGame handles profit timing and the Escape key.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

using UnityEngine.SceneManagement;
namespace ClientCore {
    public class ClientManager {

        private static AudioMain m_AudioMain;
        private static LevelManager m_LevelManager;
        private static PrefabPoolManager m_PrefabPoolManager;
        private static Scene m_Scene;
        private static SystemTime m_SystemTime;
        private static UIManager m_UIManager;
        bool _isStart = false;

        /// <summary>
        /// Each missing singleton is only logged as an error; construction goes on, so later calls
        /// on that field would receive null.
        /// </summary>
        public ClientManager () {
            m_SystemTime = TSingleton<SystemTime>.Singleton;
            if (m_SystemTime != null) {
                ToolsFunctions.Log ("SystemTime Initial OK");
            } else {
                ToolsFunctions.LogError ("SystemTime Initial Error!");
            }

            m_Scene = TSingleton<Scene>.Singleton;
            if (m_Scene != null) {
                ToolsFunctions.Log ("Scene Initial OK");
            } else {
                ToolsFunctions.LogError ("Scene Initial Error!");
            }

            // PrefabPoolManager is initialised before LevelManager, and both come before IAP setup
            // and Constants.Init.
            m_PrefabPoolManager = TSingleton<PrefabPoolManager>.Singleton;
            if (m_PrefabPoolManager != null) {
                m_PrefabPoolManager.Init ();
                ToolsFunctions.Log ("PrefabPoolManager Initial OK");
            } else {
                ToolsFunctions.LogError ("PrefabPoolManager Initial Error!");
            }
            m_LevelManager = TSingleton<LevelManager>.Singleton;
            if (m_LevelManager != null) {
                m_LevelManager.Init ();
                ToolsFunctions.Log ("LevelManager Initial OK");
            } else {
                ToolsFunctions.LogError ("LevelManager Initial Error!");
            }

            // Each table row becomes one product, with the row's m_ID converted to a string as
            // productId.
            List<IAPItem> lstIAPItem = new List<IAPItem> ();
            Table<TableIAP> vTableIAP = TSingleton<TableDB>.Singleton.IAPTable;
            for (int i = 0; i < vTableIAP.RowCount (); i++) {
                TableIAP vTable = vTableIAP.GetRowByIndex (i);
                lstIAPItem.Add (new IAPItem () {
                    productId = vTable.m_ID.ToString (),
                        idGooglePlayStore = vTable.idGooglePlayStore,
                        idAppleStore = vTable.idAppleStore,
                        productType = vTable.productType,
                        price = vTable.price
                });
            }
            Constants.Init ();
            IAPManager.instance.Init (lstIAPItem);
            PlayerWatcher.instance.RegisterEvent ();
        }
        /// <summary>
        /// Must be called before Update does anything beyond MainLoop, since _isStart gates all
        /// input handling.
        /// </summary>
        public void StartGame () {
            _isStart = true;
            Stamina.instance.Init ();
            LinePower.instance.Init ();
            CurrencyManager.instance.Init ();
        }

        public void Destroy () {
        }

        /// <summary>
        /// Runs every frame whether or not StartGame has been called.
        /// </summary>
        void MainLoop (long deltaTimeInMillisecond) {
            m_Scene.Tick (deltaTimeInMillisecond);
            m_SystemTime.Tick (deltaTimeInMillisecond);
            Stamina.instance.Update ();
        }
        public void Update () {
            // Frame time is converted to whole milliseconds by truncation; a 0.0167 s frame passes
            // 16.
            MainLoop ((long) (UnityEngine.Time.deltaTime * 1000.0f));
            if (_isStart) {
                ProfitManager.instance.TimeSpeed ();
                
                // While the "ComeUPName" window is visible, all Escape handling is skipped for the
                // frame.
                BaseWindow win = TSingleton<UIManager>.Singleton.GetWindow ("ComeUPName");
                if (win != null && win.visible == true)
                {
                    return;
                }
                
                BaseWindow vTopWindow = UIManager.instance.topPopupWnd;
                
                // Escape is ignored while a guide is running.
                if (Input.GetKeyDown (KeyCode.Escape)&&!GuideManager.instance.isInGuide)
                {
                    // A top popup is closed when Common.isCanCloseWindow returns false for its
                    // name, and that key press does nothing else.
                    if (vTopWindow != null && !Common.isCanCloseWindow (vTopWindow.name))
                    {
                        vTopWindow.Close ();
                        return;
                    }
                    string scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name;
                    if (scene.Equals ("MainScene")) {
                        UIMessageBox uIMessage = TSingleton<UIManager>.Singleton.ShowWindow ("MessageBox", new object[] { "Quit", "Are you sure?" }, UILayer.Notice, null, true) as UIMessageBox;
                        uIMessage.onSure = () => {
                            StatManager.instance.Event (StatEvent.Quit_Game);
                            UnityEngine.Application.Quit ();
                        };
                    } else if (scene.Equals ("GameScene")) {
                        // In the game scene, pause opens only while the level's target is
                        // unfinished.
                        if(!GridManager.Instance().targetManager.isFinishTarget)
                        {
                            TSingleton<UIManager>.Singleton.ShowWindow("GamePause", null, UILayer.Popup, null, false);
                        }
                    }
                }
                
                
            }
        }
    }
}
