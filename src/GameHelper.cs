/*
 * Provides the Google Play store page address for the app as a fixed string.
 */
using UnityEngine;
using Config;

public static class GameHelper
{
    public static string StoreUrl
    {
        get 
        {
            return "https://play.google.com/store/apps/details?id=com.pocket.starmatch3";
        }
    }
}
