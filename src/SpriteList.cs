/*
 * Holds the sprites of a multi-layer piece, one per hit point: sprites[hp-1] is shown at hp.
 */
using UnityEngine;

public class SpriteList : MonoBehaviour
{
    public Sprite[] sprites;
}
