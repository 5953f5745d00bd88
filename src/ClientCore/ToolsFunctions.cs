/*
 * Static helpers for the client: hashing and IDs, bit tests, random picks, MD5 and email checks,
 * float comparison, list and array joining, layer setting, camera lookup and string-to-enum
 * conversion. The methods stand alone, except that GetGuidUI64 hashes through CalculateHash, the
 * random helpers share Global.Srand, and Translate logs through Log. Log, LogError, LogException
 * and LogWarning have empty bodies, so calls to them do nothing; only LogRecord forwards to the
 * log manager.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using UnityEngine;


using ClientCore;

namespace ClientCore {
    public static class ToolsFunctions
    {
        /// <summary>
        /// 根据一个字符串哈希出64位整数
        /// </summary>
        /// <param name="read">哈希字符串</param>
        /// <returns>哈希出来的64位整数</returns>
        public static ulong CalculateHash(string read)
        {
            // For each UTF-16 char the value adds the char code, then multiplies by the second
            // constant, wrapping modulo 2^64 in an unchecked context. An empty string returns the
            // seed unchanged, and a null string throws on read.Length.
            ulong hashedValue = 3074457345618258791ul;
            for (int i = 0; i < read.Length; i++)
            {
                hashedValue += read[i];
                hashedValue *= 3074457345618258799ul;
            }
            return hashedValue;
        }
        
        public static Camera GetCurrentCamera()
        {
            if (Camera.main == null)
            {
                // Falls back to the UI camera effect's hlCamera when Camera.main finds no enabled
                // camera tagged MainCamera.
                return UICameraEffect.Singleton.hlCamera;
            }
            else
            {
                return Camera.main;
            }
        }

        /// <summary>
        /// 产生一个64位唯一ID
        /// </summary>
        /// <returns></returns>
        public static UInt64 GetGuidUI64()
        {
            // Folds the 128-bit GUID text into 64 bits, so two calls can collide.
            return CalculateHash(Guid.NewGuid().ToString());
        }



        /// <summary>
        /// 获取指定位的值
        /// </summary>
        /// <param name="src">要获取的数据</param>
        /// <param name="mask">掩码</param>
        /// <returns></returns>
        public static int GetIntSomeBit(int src, int mask) {
            // mask is a bit position: GetIntSomeBit(6, 1) shifts 110b right by 1 to 11b and
            // returns 1.
            return ((src >> mask) & 1);
        }

        /// <summary>
        /// 获取IPv6的字符串，给苹果审核机器的
        /// </summary>
        /// <param name="mHost"></param>
        /// <param name="mPort"></param>
        /// <returns></returns>
        public static string GetIPv6(string mHost, string mPort)
        {
            return StringUtils.LinkText(mHost, "&&ipv4");
        }

        public static long GetLongSomeBit(long src, int mask) {
            return ((src >> mask) & 1);
        }

        /// <summary>
        /// 范围随机值，不重复
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="n">需要的数量</param>
        /// <returns>随机的值</returns>
        public static int[] GetNoRepeatRandom(int start, int end, int n)
        {
            // Returns null when n is not positive, the range is reversed, or n exceeds the number
            // of values in the inclusive range.
            if (n <= 0 || start > end)
            {
                return null;
            }
            int cnt = end - start + 1;
            if (n > cnt)
            {
                return null;
            }

            // Partial Fisher-Yates: box holds start..end, and each pick takes a random slot among
            // the remaining cnt values, then refills that slot with the last remaining value so no
            // value repeats. For start 3, end 5, n 2: box is [3,4,5]; if the first index is 0,
            // result[0] is 3 and the next pick draws from 5 and 4.
            int[] box = new int[cnt];
            for (int i = start; i < start + cnt; i++)
            {
                box[i - start] = i;
            }

            int[] result = new int[n];
            int index = 0;
            for (int i = 0; i < result.Length; i++)
            {
                index = Global.Srand.Next() % (cnt--);
                result[i] = box[index];
                box[index] = box[cnt];
            }
            return result;
        }

        public static string GetPlatformDefines()
        {
            return "Windows";
        }

        public static int GetRandom(int min, int max)
        {
            return Global.Srand.Next(min, max);
        }

        public static float GetRandom(float min, float max)
        {
            // Maps Srand.NextDouble() linearly onto the span, so 0.25 with min 2 and max 6 gives
            // 3.
            return (float)(Global.Srand.NextDouble()*(max-min)) + min;
        }

        /// <summary>
        /// 计算字符串的MD5值
        /// </summary>
        public static string GetStringMd5(string stringMessage)
        {
            // ASCII encoding turns each non-ASCII char into '?' before hashing; the result is 32
            // lowercase hex digits with no dashes.
            byte[] buffer = new System.Text.ASCIIEncoding().GetBytes(stringMessage);
            using (System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider())
            {
                return BitConverter.ToString(md5.ComputeHash(buffer)).Replace("-", String.Empty).ToLower();
            }
        }

        /// <summary>
        /// 验证邮箱格式
        /// </summary>
        /// <param name="strEmail">待验证邮箱字符串</param>
        /// <returns></returns>
        public static bool IsEmailValid(string strEmail)
        {
            // Accepts a local part of word chars, dots and hyphens, then either a bracketed
            // IPv4-style prefix or dotted labels, ending in 2 to 4 letters or 1 to 3 digits.
            return Regex.IsMatch(strEmail, @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");
        }


        /// <summary>
        /// 判断两个浮点数是否相等
        /// </summary>
        public static bool IsEquals(double sdouble, double ddouble)
        {
            // Epsilon is the smallest positive value, so this is in effect exact equality: 0.1 +
            // 0.2 against 0.3 compares unequal.
            return sdouble - ddouble <= double.Epsilon && sdouble - ddouble >= -double.Epsilon;
        }

        public static bool IsEquals(float sfloat, float dfloat)
        {
            return Mathf.Approximately(sfloat, dfloat);
        }

        /// <summary>
        /// Joins each item's ToString with CRLF through StringUtils.LinkText; a null list gives an
        /// empty string, and a null item throws.
        /// </summary>
        public static string ListToString<T>(List<T> l) {
            if (l == null) {
                return string.Empty;
            }
            string str = string.Empty;
            for (int i = 0, iMax = l.Count; i < iMax; i++) {
                str = StringUtils.LinkText(str, l[i].ToString(), "\r\n");
            }
            return str;
        }

        public static void Log(object o)
        {
        }

        public static void LogError(object o)
        {
        }

        public static void LogException(Exception e)
        {
        }

        /// <summary>
        /// 用于测试
        /// </summary>
        public static void LogRecord(object o)
        {
           
            global::LogUtil.LogManager.Singleton.LogRecord(o.ToString());
        }

        /// <summary>
        /// 警告
        /// </summary>
        public static void LogWarning(object o)
        {
        }

        /// <summary>
        /// When either array is null, the other array itself is returned, not a copy; otherwise a
        /// new array holds first followed by second.
        /// </summary>
        public static object[] MergerArray(object[] first, object[] second) {
            if (first == null) {
                return second;
            }
            if (second == null) {
                return first;
            }
            object[] result = new object[first.Length + second.Length];
            first.CopyTo(result, 0);
            second.CopyTo(result, first.Length);
            return result;
        }

        /// <summary>
        /// 设置带子对象的层级
        /// </summary>
        /// <param name="go"></param>
        /// <param name="layer"></param>
        /// <param name="includeChild"></param>
        public static void SetLayer(GameObject go, int layer, bool includeChild = true)
        {
            go.layer = layer;
            if (includeChild) {
                var go_tf = go.transform;
                for (int i = 0, iMax = go_tf.childCount; i < iMax; i++) {
                    // The recursive call uses the default includeChild of true, so the whole
                    // subtree gets the layer.
                    SetLayer(go_tf.GetChild(i).gameObject, layer);
                }
            }
        }

        public static T Translate<T>(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                Log("key is null or empty!");
                return default(T);
            }
            char[] c = key.ToCharArray();
            // A key that starts with a digit is converted by number through StringToInt, with no
            // check that the value is defined.
            if (c[0] >= '0' && c[0] <= '9')
            {
                return (T)Enum.ToObject(typeof(T), StringUtils.StringToInt(key));
            }
            // IsDefined matches names case-sensitively, so Parse only ever sees an exact name;
            // empty or unknown keys give default(T).
            if (Enum.IsDefined(typeof(T), key))
            {
                return (T)Enum.Parse(typeof(T), key, true);
            }
            return default(T);
        }
    }
}
