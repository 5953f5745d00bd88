/*
 * Caches Level and Targets objects by number, creating them on first request and trimming each
 * cache as it grows. GetLevel and GetTarget return the cached entry or fall through to AddLevel or
 * AddTarget. Once a cache reaches its limit, only the 12 highest-numbered keys are kept, along
 * with -1 if present. The public fields hold current-play state that this class only stores.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ClientCore {
    public class LevelManager : TSingleton<LevelManager> {
        public int m_CurLevel;
        public int m_CurLevelStar = -1;
        public int m_AwardStamina;
        public int m_CurTipLevel;
        public int m_CurMapID;
        public bool isOpenNextLevel;
        public bool isOpenNextMap;
        public int m_ObtainAinmId = -1;
        public bool isSwitchOnReplay = false;
        private Dictionary<int, Level> levelConfig = new Dictionary<int, Level> ();
        private Dictionary<int, Targets> tartgetConfig = new Dictionary<int, Targets> ();
        private TableEasyLevel m_EasyTable;
        private int m_MaxLevel;

        private LevelManager () {

        }
        public void Init () {
        }
        /// <summary>
        /// The new level is returned even when the trim below evicts it. Example: with keys 1–12
        /// cached, adding 0 makes 13 keys; 0 sorts last and is removed at once.
        /// </summary>
        public Level AddLevel (int level) {
            if (levelConfig.ContainsKey (level))
                return levelConfig[level];
            Level lvl = new Level (level, string.Empty);
            levelConfig.Add (level, lvl);
            // Keys are sorted from high to low, and every key from index 12 onwards is removed.
            // Example: keys 1–13 sorted give 13…1, and index 12 holds 1, which is dropped. A key
            // of -1 is never removed.
            if (levelConfig.Keys.Count >= 12) {
                List<int> rankKeys = new List<int> (levelConfig.Keys);
                rankKeys.Sort ((int x, int y) => { return -x.CompareTo (y); });
                // The loop body runs only when there are at least 13 keys, even though the check
                // above starts at 12.
                for (int i = rankKeys.Count - 1; i >= 12; i--) {
                    if (rankKeys[i] != -1)
                        levelConfig.Remove (rankKeys[i]);
                }
            }
            return lvl;
        }
        /// <summary>
        /// Same caching and trimming as AddLevel, but the Targets object is built from the number's
        /// string form.
        /// </summary>
        public Targets AddTarget (int target) {
            if (tartgetConfig.ContainsKey (target))
                return tartgetConfig[target];
            Targets tgt = new Targets (target.ToString(), string.Empty);
            tartgetConfig.Add (target, tgt);
            if (tartgetConfig.Keys.Count >= 12) {
                List<int> rankKeys = new List<int> (tartgetConfig.Keys);
                rankKeys.Sort ((int x, int y) => { return -x.CompareTo (y); });
                for (int i = rankKeys.Count - 1; i >= 12; i--) {
                    if (rankKeys[i] != -1)
                        tartgetConfig.Remove (rankKeys[i]);
                }
            }
            return tgt;
        }
        public Level GetLevel (int level) {
            if (!levelConfig.ContainsKey (level))
                return AddLevel (level);
            return levelConfig[level];
        }
        public Targets GetTarget (int target) {
            if (!tartgetConfig.ContainsKey (target))
                return AddTarget (target);
            return tartgetConfig[target];
        }
        public void OnLevelSucessed () {

        }
        public int getMaxLevel () {
            return m_MaxLevel;
        }
        /// <summary>
        /// Replaces a cached level with a fresh Level; numbers not in the cache are left uncached.
        /// </summary>
        public void UpdateLevel (int level) {
            if (levelConfig.ContainsKey (level))
                levelConfig[level] = new Level (level, string.Empty);
        }
    }
}
