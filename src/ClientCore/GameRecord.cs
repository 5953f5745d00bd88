/*
 * Holds three lazily loaded records on one GameRecord instance: system settings, item settings and
 * the user save, reached through the static System, Items and User getters. Each getter calls its
 * Load method only while the field is still null. That method creates the object, reads the string
 * stored under its key, and either parses it or clears the object when the string is empty. The
 * Save methods write each object's Format() string back under the same key. SaveUser also hands
 * that string to an ILoginService. Every load and save catches exceptions and logs them instead of
 * throwing.
 */
using System;
using UnityEngine.SceneManagement;
using Loxodon.Framework.Contexts;
using ClientServiceCode;

namespace ClientCore
{
    /// <summary>
    /// 游戏配置管理
    /// </summary>
    public class GameRecord : TRecord<GameRecord>
    {

        #region 变量str
        /// <summary>
        /// 系统配置
        /// </summary>
        private SystemSetting system = null;

        private ItemSetting items = null;

        /// <summary>
        /// 用户存档
        /// </summary>
        private UserSetting user = null;



        /// <summary>
        /// Private constructor: outside code reaches the instance through Singleton, as the static
        /// getters do.
        /// </summary>
        private GameRecord()
        { }

        #endregion

        #region 属性
        /// <summary>
        /// 游戏配置
        /// </summary>
        public static SystemSetting System
        {
            get
            {
                // Loads only on first access; later reads return the cached object, so a string
                // stored afterwards is not read again here.
                if (GameRecord.Singleton.system == null)
                {
                    GameRecord.Singleton.LoadSystem();//加载配置
                }
                return GameRecord.Singleton.system;
            }

        }
        #endregion

        #region 成员函数
        /// <summary>
        /// 保存设置
        /// </summary>
        public void SaveSystem()
        {
            try
            {
                // Nothing is written while system is null, that is, before the System getter has
                // run once.
                if (system != null)
                    Save("systemSetting", system.Format());
            }
            catch (Exception ex)
            {
                ToolsFunctions.LogException(ex);//记录错误日志
            }

        }

        /// <summary>
        /// 加载系统配置
        /// </summary>
        private void LoadSystem()
        {
            try
            {
                // The object is assigned before reading, so if Load or Parse throws, system is
                // already non-null and the getter will not retry LoadSystem.
                if (system == null)
                    system = new SystemSetting();
                string strJsonFormat = Load("systemSetting");
                if (!string.IsNullOrEmpty(strJsonFormat))
                {
                    system.Parse(strJsonFormat);
                }
                else
                {
                    // A null or empty stored string resets the object through Clear instead of
                    // leaving earlier values in it.
                    system.Clear();
                }
            }
            catch (Exception ex)
            {
                ToolsFunctions.LogException(ex);//记录错误日志
            }
        }
        #endregion


        /// <summary>
        /// 保存物品的setting文件
        /// </summary>
        public void SaveItem()
        {
            try
            {
                if (items != null)
                    Save("itemSetting", items.Format());
            }
            catch (Exception ex)
            {
                ToolsFunctions.LogException(ex);
            }
        }

        /// <summary>
        /// 加载物品的setting
        /// </summary>
        private void LoadItem()
        {
            try
            {
                if (items == null)
                    items = new ItemSetting();
                string strJsonFormat = Load("itemSetting");
                if (!string.IsNullOrEmpty(strJsonFormat))
                {
                    items.Parse(strJsonFormat);
                }
                else
                {
                    items.Clear();
                }
            }
            catch (Exception ex)
            {
                ToolsFunctions.LogException(ex);
            }
        }

        /// <summary>
        /// Same lazy pattern as System: the first read calls LoadItem, and later reads return the
        /// cached items.
        /// </summary>
        public static ItemSetting Items
        {
            get
            {
                if (GameRecord.Singleton.items == null)
                {
                    GameRecord.Singleton.LoadItem();
                }
                return GameRecord.Singleton.items;
            }
        }

        /// <summary>
        /// 读取用户存档
        /// </summary>
        public bool LoadUser()
        {
            try
            {
                // An existing object is reused and refilled rather than replaced, so references
                // handed out earlier by User see the reloaded data.
                if (user == null)
                    user = new UserSetting();
                string strJsonFormat = Load("userSetting");
                if (!string.IsNullOrEmpty(strJsonFormat))
                {
                    user.Parse(strJsonFormat);
                }
                else
                {
                    user.Clear();
                }
                // Returns true even when nothing was stored and the save was cleared; false only
                // when an exception was caught.
                return true;
            }
            catch (Exception ex)
            {
                ToolsFunctions.LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// 重置本地数据
        /// </summary>
        public void ResetUser()
        {
            // Replaces the object instead of clearing it, so references taken earlier from User
            // keep the old data; nothing is written to storage here.
            user = new UserSetting();
        }

        /// <summary>
        /// 读取用户存档从json string中
        /// </summary>
        public bool LoadUserFromJson(string jsonContent)
        {
            try
            {
                if (user == null)
                    user = new UserSetting();
                // Same parse-or-clear rule as LoadUser, but the string comes from the caller
                // instead of local storage.
                if (!string.IsNullOrEmpty(jsonContent))
                {
                    user.Parse(jsonContent);
                }
                else
                {
                    user.Clear();
                }
                return true;
            }
            catch (Exception ex)
            {
                ToolsFunctions.LogException(ex);
                return false;
            }
        }

        public bool exsitLoaclUser
        {
            // Checks only that a value exists under the user key, whether or not it has been
            // loaded into user.
            get { return HasKey("userSetting"); }
        }

        public void SaveUser(bool bSaveLastSaveTime = true)
        {
            try
            {
                string name = SceneManager.GetActiveScene().name;
                // In any other scene the call does nothing, with no log entry.
                if (name == "GameScene" || name == "MainScene")
                {

                    if (user != null)
                    {
                        string jsonData = user.Format();
                        Save("userSetting", jsonData);

                        // The same JSON that was saved locally goes to the login service; if the
                        // lookup yields null, only the local copy is written.
                        var appContext = Context.GetApplicationContext();
                        ILoginService service = appContext.GetService<ILoginService>();
                        if (service != null)
                            service.Save(jsonData);
                    }
                }
            }
            catch (Exception ex)
            {
                ToolsFunctions.LogException(ex);
            }
        }
        /// <summary>
        /// 用户存档
        /// </summary>
        public static UserSetting User
        {
            get
            {
                // Loads lazily like System; because LoadUser is public, a later call re-reads the
                // stored save into this same object.
                if (GameRecord.Singleton.user == null)
                {
                    GameRecord.Singleton.LoadUser();
                }
                return GameRecord.Singleton.user;
            }

        }
    }
}
