/*
 * Exposes a Vector3 offset that can be set in the inspector.
 */
using ClientCore;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ResGoldClickCtrl : MonoBehaviour
{
    public Vector3 offset;

    void Start()
    {
    }

    void OnBecameVisible()
    { 
    }
}
