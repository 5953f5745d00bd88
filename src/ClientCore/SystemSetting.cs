/*
 * Keeps the player's system settings in a SystemData object and converts it to and from JSON with
 * Unity's JsonUtility. Every setter writes its field and then asks GameRecord to save the system
 * record, so each change is persisted at once. The music and effect toggles also update
 * SoundManager, and the music toggle stops or restarts the music. Parse restores the state from
 * saved JSON, falling back to cleared defaults.
 */
using System.Collections.Generic;

using UnityEngine;

namespace ClientCore {
    public class SystemSetting: ISettingInterface {
        public SystemSetting() {
             
        }

        /// <summary>
        /// Never null: Parse replaces it only with a non-null result.
        /// </summary>
        private SystemData systemData = new SystemData();

        public void Clear() {
            systemData.Clear();
        }

        public string Format() {
            return JsonUtility.ToJson(systemData);
        }

        public int GetLastNotifyEnergyTime() {
            return systemData.lastNotifyEnergyTime;
        }

        public int GetLastNotifyHomelandTime() {
            return systemData.lastNotifyHomelandTime;
        }

        public int GetLastOnEndTime() {
            return systemData.lastOnEndTime;
        }

        public bool IsEffectMusicOn() {
            return systemData.bEffectMusicToggle;
        }

        public bool IsMusicOn() {
            return systemData.bMusicToggle;
        }

        public bool IsNotifyOn() {
            return systemData.bNotifyToggle;
        }

        public void Parse(string s) {
            // Empty input only clears; JSON that yields null clears and then saves. Malformed JSON
            // makes FromJson throw, and this method does not catch it.
            if (string.IsNullOrEmpty(s)) {
                Clear();
                return;
            }

            SystemData data = JsonUtility.FromJson<SystemData>(s);
            if(data == null) {
                Clear();
                TSingleton<GameRecord>.Singleton.SaveSystem();
            } else {
                systemData = data;
            } 
        }

        public void SaveLastHomelandEnergyTime(int time) {
            systemData.lastNotifyHomelandTime = time;
            TSingleton<GameRecord>.Singleton.SaveSystem();
        }

        public void SaveLastNotifyEnergyTime(int time) {
            systemData.lastNotifyEnergyTime = time;
            TSingleton<GameRecord>.Singleton.SaveSystem();
        }

        public void SaveLastOnEndTime(int time) {
            systemData.lastOnEndTime = time;
            TSingleton<GameRecord>.Singleton.SaveSystem();
        }

        public void SetEffectMusicToggle(bool bValue) {
            systemData.bEffectMusicToggle = bValue;
            TSingleton<GameRecord>.Singleton.SaveSystem(); 
			// The setting is saved before SoundManager is told; offTheSFX always holds the inverse
			// of the toggle.
			ClientCore.SoundManager.Instance.offTheSFX = !bValue;
        }

        public void SetMusicToggle(bool bValue) {
            systemData.bMusicToggle = bValue;
            TSingleton<GameRecord>.Singleton.SaveSystem();

            ClientCore.SoundManager.Instance.offTheBGM = !bValue;
            // Turning music off stops it at once; turning it on asks GSoundManager to replay the
            // music rather than only clearing the off flag.
            if (!bValue) {
				ClientCore.SoundManager.StopMusic();
            } else {
                GSoundManager.instance.RePlayMusic();
            }

        }

        public void SetNotifyToggle(bool bValue) {
            systemData.bNotifyToggle = bValue;
            TSingleton<GameRecord>.Singleton.SaveSystem();
        }

        public List<int> Comic {
            get { return systemData.comic; }
            // Saves only when a whole list is assigned; adding to the list returned by the getter
            // changes the data without saving, which also holds for TutorialStats.
            set { systemData.comic = value; ; TSingleton<GameRecord>.Singleton.SaveSystem(); }
        }

        public List<int> TutorialStats  {
            get { return systemData.stats; }
            set { systemData.stats = value;  TSingleton<GameRecord>.Singleton.SaveSystem(); }
        }
    }
} 
