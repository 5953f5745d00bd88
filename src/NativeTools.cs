/*
 * Lazily created singleton that forwards stamina, gift and query calls to the current Android
 * activity over JNI, and falls back to local values on other platforms. Init must run before any
 * Android call, because it is the only place the activity reference is set.
 */
using UnityEngine;
public class NativeTools
{
		private static NativeTools _instance;
		/// <summary>
		/// Handle to the UnityPlayer class; the activity object below is read from its static
		/// currentActivity field.
		/// </summary>
		AndroidJavaClass _androidJavaClass;
		AndroidJavaObject _androidJacaObj;
		
		/// <summary>
		/// Created on first access and never reset, so one instance and one activity reference
		/// serve the whole run.
		/// </summary>
		public static NativeTools instance{
			get{
				if(_instance == null){
					_instance = new NativeTools();
				}
				return _instance;
			}
		}
		
		public void Init(){
			if (Application.platform == RuntimePlatform.Android) {
				_androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				_androidJacaObj = _androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
			}
		}
		
		public void ChangeScreen(int screen){
		}
		
		public void SetStamina(int stamina, int maxStamina, int staminaRecoverSpacing){
			if (Application.platform == RuntimePlatform.Android) {
				_androidJacaObj.Call("SetStamina", stamina, maxStamina, staminaRecoverSpacing);
			}
		}
		
		public void ChangeStamia(int stamina){
			if (Application.platform == RuntimePlatform.Android) {
				_androidJacaObj.Call("ChangeStamina", stamina);
			}
		}
		
		public void TakeSuperGift(int hour){
			if (Application.platform == RuntimePlatform.Android) {
				_androidJacaObj.Call("TakeSuperGift", hour);
			}
		}

		/// <summary>
		/// Returns 0 off Android.
		/// </summary>
		public long GetBootstarpTime(){
			if (Application.platform == RuntimePlatform.Android) {
				return _androidJacaObj.Call<long>("GetBootstrapTime");
			} else {
				return 0;
			}
		}

		/// <summary>
		/// iOS goes through MyTools, which returns an empty string; the editor and other platforms
		/// get the fixed value editor_cn.
		/// </summary>
		public string GetCountryCode(){
			if (Application.platform == RuntimePlatform.Android) {
				return _androidJacaObj.Call<string>("GetCountryCode");
			} else if(Application.platform == RuntimePlatform.IPhonePlayer){
				return MyTools.GetCountryCode();
			}
			else{
				return "editor_cn";
			}
		}

		public string GetUniquePsuedoID(){
			if (Application.platform == RuntimePlatform.Android) {
				return _androidJacaObj.Call<string> ("GetUniquePsuedoID");
			}
			// Off Android: an id made once per install and kept in PlayerPrefs.
			string id = PlayerPrefs.GetString("UniquePsuedoID", string.Empty);
			if (string.IsNullOrEmpty(id)) {
				// The N format gives 32 hex digits without hyphens; saving at once lets later
				// calls and launches reuse the same id.
				id = System.Guid.NewGuid().ToString("N");
				PlayerPrefs.SetString("UniquePsuedoID", id);
				PlayerPrefs.Save();
			}
			return id;
		}
}
