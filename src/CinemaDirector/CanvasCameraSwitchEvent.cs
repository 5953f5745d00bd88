/*
 * Cutscene actor event that points a canvas at the Camera field and can later restore the camera
 * it replaced. Trigger records the canvas's previous camera in initialCamera. Reverse writes that
 * value back; Stop does so only while the canvas still targets Camera, as after a Trigger.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CinemaDirector
{
    /// <summary>
    /// Switch which camera a Canvas with a World Space render mode is targeting
    /// </summary>
    [CutsceneItem("uGUI", "Switch Canvas Camera", CutsceneItemGenre.ActorItem)]
    public class CanvasCameraSwitchEvent : CinemaActorEvent
    {
        public Camera Camera;
        private Camera initialCamera;

        public override void Trigger(GameObject actor)
        {
            Canvas canvas = actor != null ? actor.GetComponent<Canvas>() : null;
            if (actor != null && Camera != null && canvas != null)
            {
                if(canvas.renderMode == RenderMode.ScreenSpaceOverlay)
                {
                    Debug.LogWarning("Current canvas render mode does not target a camera");
                    // Overlay canvases are left unchanged; Camera.main is recorded all the same.
                    initialCamera = Camera.main;
                }
                else
                {
                    initialCamera = canvas.worldCamera;
                    canvas.worldCamera = Camera;
                }
                
            }
        }

        public override void Reverse(GameObject actor)
        {
            Canvas canvas = actor != null ? actor.GetComponent<Canvas>() : null;
            if (actor != null && Camera != null && canvas != null)
            {
                if (canvas.renderMode == RenderMode.ScreenSpaceOverlay)
                {
                    Debug.LogWarning("Current canvas render mode does not target a camera");
                }
                else
                {
                    canvas.worldCamera = initialCamera;
                }
            }
        }

        public override void Stop(GameObject actor)
        {
            Canvas canvas = actor != null ? actor.GetComponent<Canvas>() : null;
            if (actor != null && Camera != null && canvas != null && canvas.renderMode != RenderMode.ScreenSpaceOverlay && canvas.worldCamera == Camera)
            {
                canvas.worldCamera = initialCamera;
            }
        }
    }
}
