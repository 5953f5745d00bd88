/*
 * Cutscene actor event that points a canvas at the Camera field and can later restore the camera
 * it replaced. Trigger records the canvas's previous camera in initialCamera. Reverse and Stop
 * write that value back, so they depend on Trigger having run first on this event.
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
                    // Overlay canvases are left unchanged, but Camera.main is still recorded, so a
                    // later Stop assigns it to worldCamera.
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
            // Unlike Trigger and Reverse, this ignores the render mode and whether Camera is set.
            // If Trigger never ran, initialCamera is still null and is written as the canvas
            // camera.
            if (actor != null && canvas != null)
            {
                canvas.worldCamera = initialCamera;
            }
        }
    }
}
