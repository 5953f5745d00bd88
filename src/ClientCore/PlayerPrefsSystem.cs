/*
 * Wraps Unity PlayerPrefs as a singleton with typed getters and setters. All of them go through
 * generic helpers that choose the PlayerPrefs call from the runtime type of the value: int, float
 * or string. List variants store each element under the key plus its index, and they don't record
 * the count. By default every single write saves to disk, while an array write saves once after
 * all of its elements.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ClientCore
{
    public class PlayerPrefsSystem : TSingleton<PlayerPrefsSystem>
    {
        /// <summary>
        /// Private, so the class can't be created with new from outside.
        /// </summary>
        private PlayerPrefsSystem()
        {

        }

        #region 私有方法

        private T _GetValue<T>(string key, T defaultValue)
        {
            // ret starts as the default, so a type other than int, float or string returns the
            // default unchanged. A null string default makes GetType throw NullReferenceException.
            object ret = defaultValue;
            Type type = defaultValue.GetType();
            if (typeof(int) == type)
            {
                // The default goes through ToString and Convert before PlayerPrefs sees it. The
                // stored value is returned when the key exists.
                ret = PlayerPrefs.GetInt(key, Convert.ToInt32(defaultValue.ToString()));
            }
            else if (typeof(float) == type)
            {
                ret = PlayerPrefs.GetFloat(key, Convert.ToSingle(defaultValue.ToString()));
            }
            else if (typeof(string) == type)
            {
                ret = PlayerPrefs.GetString(key, defaultValue.ToString());
            }

            return (T)ret;
        }

        private T[] _GetValueArray<T>(string key, int count, T defaultValue)
        {
            // A count of zero or less returns null rather than an empty array, so callers must
            // check for null.
            if (count <= 0)
            {
                return null;
            }

            T[] retArray = new T[count];
            for (int i = 0; i < count; i++)
            {
                // Example: key "lv" with count 3 reads "lv0", "lv1" and "lv2". Each missing key
                // yields defaultValue.
                retArray[i] = _GetValue(key + i, defaultValue);
            }
            return retArray;
        }

        private void _SetValue<T>(string key, T value, bool isSaveImmediately = true)
        {
            // A null value, which only a string can be, makes GetType throw before anything is
            // written.
            Type type = value.GetType();
            if (typeof(int) == type)
            {
                PlayerPrefs.SetInt(key, Convert.ToInt32(value.ToString()));
            }
            else if (typeof(float) == type)
            {
                PlayerPrefs.SetFloat(key, Convert.ToSingle(value.ToString()));
            }
            else if (typeof(string) == type)
            {
                PlayerPrefs.SetString(key, value.ToString());
            }

            // Pass false when writing many keys, then call Save once at the end.
            if (isSaveImmediately)
            {
                Save();
            }
        }

        private void _SetValueArray<T>(string key, T[] value, bool isSaveImmediately = true)
        {
            // A null array writes nothing and doesn't save.
            if (value != null)
            {
                for (int i = 0; i < value.Length; i++)
                {
                    // Passes false so the elements don't each save. Only indices 0 to Length-1 are
                    // written, so keys left over from an earlier, longer array remain.
                    _SetValue(key + i, value[i], false);
                }
                if (isSaveImmediately)
                {
                    Save();
                }
            }
        }
        #endregion

        #region 接口方法

        /// <summary>
        /// getInt
        /// </summary>
        public int GetInt(string key, int defaultValue = -1)
        {
            return
                _GetValue<int>(key, defaultValue);
        }

        /// <summary>
        /// getFloat
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public float GetFloat(string key, float defaultValue = 0.0f)
        {
            return
                _GetValue<float>(key, defaultValue);
        }

        /// <summary>
        /// getString
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public string GetString(string key, string defaultValue = "")
        {
            return
                _GetValue<string>(key, defaultValue);
        }

        /// <summary>
        /// The caller must supply count, because the stored length isn't kept anywhere.
        /// </summary>
        public int[] GetValueList(string key, int count, int defaultValue = -1)
        {
            return
                _GetValueArray<int>(key, count, defaultValue);
        }

        public float[] GetValueList(string key, int count, float defaultValue = 0.0f)
        {
            return
                _GetValueArray(key, count, defaultValue);
        }

        public string[] GetValueList(string key, int count, string defaultValue = "")
        {
            return
                _GetValueArray(key, count, defaultValue);
        }

        /// <summary>
        /// setInt
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="isSaveImmediately"></param>
        public void SetInt(string key, int value, bool isSaveImmediately = true)
        {
            _SetValue<int>(key, value, isSaveImmediately);
        }

        /// <summary>
        /// setFloat
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="isSaveImmediately"></param>
        public void SetFloat(string key, float value, bool isSaveImmediately = true)
        {
            _SetValue<float>(key, value, isSaveImmediately);
        }

        /// <summary>
        /// setString
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="isSaveImmediately"></param>
        public void SetString(string key, string value, bool isSaveImmediately = true)
        {
            _SetValue<string>(key, value, isSaveImmediately);
        }

        public void SetValueList(string key, int[] value, bool isSaveImmediately = true)
        {
            _SetValueArray<int>(key, value, isSaveImmediately);
        }

        public void SetValueList(string key, float[] value, bool isSaveImmediately = true)
        {
            _SetValueArray<float>(key, value, isSaveImmediately);
        }

        public void SetValueList(string key, string[] value, bool isSaveImmediately = true)
        {
            _SetValueArray<string>(key, value, isSaveImmediately);
        }

        /// <summary>
        /// For a list key, check the indexed name, such as key + "0", because the bare key is never
        /// written.
        /// </summary>
        public bool HasPref(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        /// <summary>
        /// Save当前的PlayerPrefs
        /// </summary>
        public void Save()
        {
            PlayerPrefs.Save();
        }

        /// <summary>
        /// 清除所有的PlayerPrefs
        /// </summary>
        public void Clear()
        {
            // Removes every key the app has stored in PlayerPrefs, not only the ones written
            // through this class.
            PlayerPrefs.DeleteAll();
        }

        public void DeletePref(string key)
        {
            PlayerPrefs.DeleteKey(key);
        }
        #endregion
    }
}
