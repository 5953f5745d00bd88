/*
 * Serializable editor record holding a position array, a count and a creation flag.
 */
using UnityEngine;
namespace MatchGame.MapEditor
{
    [System.Serializable]
    public class EditorModelDigital
    {
        public int[] postion;

        public int count;
        public bool isCreateDigital;
    }
}
