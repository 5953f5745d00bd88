/*
 * Declares a statically linked native function; GetCountryCode returns an empty string.
 */
using UnityEngine;
using System.Runtime.InteropServices;
public class MyTools : MonoBehaviour {
	[DllImport("__Internal")]
	private static extern string _getCountryCode();
	public static string GetCountryCode(){
		return string.Empty;
	}
}
