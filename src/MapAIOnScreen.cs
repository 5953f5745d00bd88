/*
 * Fades this character's own sound in while its renderer is seen by a camera and out when it is
 * not, and tells GSoundManager so it can change its volume.
 */
using UnityEngine;

public class MapAIOnScreen : MonoBehaviour
{
    public PlaySelfSound pss;

    private void OnBecameVisible()
    {
        GSoundManager.instance.MapAIInScreen = true;
        pss.startPlay = true;
        // Both flags are set each time, so a fade in and a fade out never run together.
        pss.stopPlay = false;
        GSoundManager.instance.VolumeCtrl(false);
    }

    private void OnBecameInvisible()
    {
        GSoundManager.instance.MapAIInScreen = false;
        pss.stopPlay = true;
        pss.startPlay = false;
        GSoundManager.instance.VolumeCtrl(true);
    }
}
