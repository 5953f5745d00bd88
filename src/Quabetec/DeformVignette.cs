/*
 * A camera image effect that copies the inspector's colour, centre-radius vector and blur into the
 * effect material every frame, then draws the source image through that material into the
 * destination.
 */
using System;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace Quabetec
{
    [ExecuteInEditMode]
    [AddComponentMenu("Image Effects/QuabeTec/DeformVignette")]
    public class DeformVignette : ImageEffectBase
    {
        public Color vignetteColor;
        public Vector4 vignetteCenterRadius;

        /// <summary>
        /// The slider limits blur to 0–1; 1 is the default.
        /// </summary>
        [Range(0f, 1f)]
        public float blur = 1f;

        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            material.SetColor("_VignetteColor", vignetteColor);
            material.SetVector("_VignetteCenterRadius", vignetteCenterRadius);
            material.SetFloat("_Blur", blur);
            Graphics.Blit(source, destination, material);
        }
    }
}
