/*
 * Plain data holder pairing a color and a type string with a grid position.
 */
using UnityEngine;
namespace ClientCore
{
    public class MatchSpecialType
    {
        public MatchSpecialType()
        {
        }

        public string color { get; set; }

        public Vector2 position { get; set; }

        public string type { get; set; }
    }
}
