/*
 * Moves the game between scene types, a hall and a game level, behind a loading window, and tracks
 * readiness with four flags. EnterScene releases the current scene and chooses the level. It then
 * calls Init to load the scene's config row and clear the flags, and finally shows the Loading
 * window. PreLoadUI and PreLoadObject raise the UI and object flags, and OnLoadingEnd raises the
 * loading flag. Tick marks the scene started once UI and objects are ready, then forwards frame
 * time to the level logic only in a GAME scene after loading has ended. The instance is a
 * singleton, so the flags, level and config are shared by every caller.
 */
using System;
using Loxodon.Framework.Views;
using Loxodon.Framework.Contexts;
 
using UnityEngine;

namespace ClientCore
{
    public sealed class Scene : TSingleton<Scene>
    {
        #region Variable

        /// <summary>
        /// Created only for GAME scenes in PreLoadObject; a non-null value tells _UnLoadScene that
        /// a level is live and must be exited.
        /// </summary>
        public LogicMain logicMain;
        private bool m_LoadingEnd;
        /// <summary>
        /// Public, unlike the other flags; PreLoadObject sets it only for HALL scenes, so in a GAME
        /// scene IsGetReady stays false until it is set from outside this class.
        /// </summary>
        public bool m_LoadObjectEnd;
        private bool m_LoadUIEnd;
        private bool m_SceneStart;

        //由哪个场景进入ID
        public int fromSceneID;

        #endregion //Variable

        #region Private
        private Scene()
        {

        }

        /// <summary>
        /// 启动加载界面
        /// </summary>
        private void _LoadScene()
        { 
            var window = UIManager.instance.ShowCommonWindow("Loading", UILayer.Loading);

            window.Show(null);
        }

        private void _ShowBigMap()
        {
        }

        private void _ShowGameStartHint()
        {
        }

        /// <summary>
        /// 释放场景
        /// </summary>
        private void _UnLoadScene(int targetScene)
        {
            // ExitLevel runs only when a level was running, so leaving the hall does not touch the
            // grid's level state.
            if (logicMain != null)
            {
                GridManager.instance.ExitLevel();
            }
            logicMain = null;
            // -1 marks no level chosen; EnterScene overwrites it right after this call.
            level = -1;

            //某些冲突窗口关闭
            TSingleton<UIManager>.Singleton.DestroyWindows();
            // Cancels every running tween so none keeps animating objects of the scene being
            // released.
            LeanTween.cancelAll(false);
            //重置pieces
            MatchGame.Util.MoveHelper.resetPiece();

            ComboManager.ClearComboAnimations();
            //清除资源
            TSingleton<PrefabPoolManager>.Singleton.ClearMap();
            // The grid is cleared only for target ID 2, the same ID EnterScene treats as the level
            // scene for test loading.
            if (targetScene == 2)
            {
                GridManager.instance.Clear();
            }

            ApplicationContext ctx = Context.GetApplicationContext();
            AssetBundleManager assetBundleManager = ctx.GetService<AssetBundleManager>();
            assetBundleManager.UnloadBundle(false);
        }
        #endregion //Private

        #region Public
        /// <summary>
        /// Returns false for every level.
        /// </summary>
        public static bool checkIsBossUnlock(int level)
        {
            return false;
        }

        /// <summary>
        /// Order matters: the old scene is released before level and Init overwrite its state, and
        /// the loading window is shown last. levelid defaults to -1, the same no-level value
        /// _UnLoadScene sets.
        /// </summary>
        public void EnterScene(int targetScene, int levelid = -1)
        {
            _UnLoadScene(targetScene);

            // A pending test load applies only to target 2 and is used once: the flag is cleared,
            // and the test level replaces both the saved user level and this scene's level,
            // ignoring levelid.
            if(PlayerData.instance.LoadTest && targetScene == 2){
                PlayerData.instance.LoadTest = false;
                GameRecord.User.level = PlayerData.instance.LoadTestLevel;
                level = GameRecord.User.level;
            } else {
                level = levelid;
            }

            Init(targetScene);
            _LoadScene();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="tableID">场景ID</param>
        public void Init(int tableID)
        {
            // Keeps the previous table ID before it is overwritten; entering ID 2 from ID 5 leaves
            // fromSceneID at 5.
            fromSceneID = SceneTableID;
            SceneTableID = tableID;
            SceneConfigTable = null;
            // On an unknown ID it logs and returns with SceneConfigTable null, while SceneType,
            // SceneName and the four flags keep their old values.
            if (!TSingleton<TableDB>.Singleton.SceneConfigTable.ContainsRow(tableID))
            {
                ToolsFunctions.LogError("Init Scene Error! table id error! table id is["
                    + tableID + "]");
                return;
            }

            SceneConfigTable = TSingleton<TableDB>.Singleton.SceneConfigTable[SceneTableID];
            SceneType = (SceneType)SceneConfigTable.m_SceneType;
            SceneName = SceneConfigTable.m_SceneName;

            m_SceneStart = false;
            m_LoadingEnd = false;
            m_LoadUIEnd = false;
            m_LoadObjectEnd = false;
        }

        public bool IsGetReady()
        {
            return m_LoadUIEnd && m_LoadObjectEnd;
        }

        public static bool IsLoading()
        {
            // True only when the Loading window exists and is active in the hierarchy; false
            // when there is no such window.
            var loadingFrame = TSingleton<UIManager>.Singleton.GetWindow("Loading");
            bool flag = false;
            if (loadingFrame != null)
            {
                flag = loadingFrame.gameObject.activeInHierarchy;
            }

            return flag;
        }

        public bool IsLoadingEnd()
        {
            return m_LoadingEnd;
        }

        /// <summary>
        /// 场景读取界面
        /// </summary>
        public void OnLoadingEnd()
        {
            m_LoadingEnd = true;
        }

        public void OperationIsDone()
        {

        }


        public void PreLoadObject()
        {
            // Exceptions are logged and swallowed, so a failure leaves m_LoadObjectEnd unchanged.
            try
            {
                if (this.SceneType == SceneType.GAME)
                {
                    // LogicMain is built from level, so EnterScene must have set level before this
                    // runs.
                    logicMain = new LogicMain(level);
                }
                if (this.SceneType == SceneType.HALL)
                {
                    m_LoadObjectEnd = true;
                }
            }
            catch (Exception e)
            {
                ToolsFunctions.LogException(e);
            }
        }

        public void PreLoadUI()
        {
            try
            {
                TSingleton<UIManager>.Singleton.PreLoadWindows((int)this.SceneType);
                if (this.SceneType == SceneType.HALL)
                {
                    TSingleton<UIManager>.Singleton.ShowWindow("MainPanel", null, UILayer.HUD, null, false);
                }
                else if (this.SceneType == SceneType.GAME)
                {

                    TSingleton<UIManager>.Singleton.ShowWindow("GamePanel", null, UILayer.HUD, null, false);
                }
                // Set for any scene type, including types that show no panel; if ShowWindow
                // throws, it stays false and the scene never starts.
                m_LoadUIEnd = true;
            }
            catch (Exception e)
            {
                ToolsFunctions.LogException(e);
            }
        }

        public bool SceneLoadEnd()
        {
            return (IsGetReady() && m_SceneStart);
        }

        public void Tick(long deltaTimeInMillisecond)
        {
            // m_SceneStart latches true on the first tick after both ready flags are set and stays
            // true until Init clears it.
            if (IsGetReady() && !m_SceneStart)
            {
                m_SceneStart = true;
            }
            // Level logic runs only when the scene has started, OnLoadingEnd has been called, the
            // type is GAME and a LogicMain exists; the time is in milliseconds.
            if (m_SceneStart && IsLoadingEnd() && this.SceneType == ClientCore.SceneType.GAME) 
            {
                if (logicMain != null)
                {
                    logicMain.Tick(deltaTimeInMillisecond);
                }
            }
            
        }
        #endregion //Public

        #region Properties
        public int level { get; set; }
        //场景配置信息
        public TableRowSceneConfig SceneConfigTable{ get; set; }

        public string SceneName{ get; set; }

        public int SceneTableID{ get; set; }

        public SceneType SceneType{ get; set; }
        #endregion
    }//Class
}//Namespace
