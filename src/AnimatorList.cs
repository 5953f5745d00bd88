/*
 * Holds the animators of a piece with several animated parts, in the prefab's order.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimatorList : MonoBehaviour
{
    public List<Animator> animators = new List<Animator>();
}
