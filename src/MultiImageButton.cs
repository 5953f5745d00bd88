/*
 * Button whose colour transition tints every Graphic under it, not only the target graphic. The
 * colour for the current state, scaled by colorMultiplier, is cross-faded onto all of them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;




public class MultiImageButton : Button
    {
        private Graphic[] m_graphics;
        protected Graphic[] Graphics
      {
            get {
                if (m_graphics == null)
                  {
                    // Collected on first use and cached, so graphics added under the button later
                    // are not tinted.
                    m_graphics = transform.GetComponentsInChildren<Graphic> ();
                  }
                return m_graphics;
              }
        }

        protected override void DoStateTransition (SelectionState state, bool instant)
        {
            Color color;
            switch (state) {
            case SelectionState.Normal:
                color = colors.normalColor;
                break;
            case SelectionState.Highlighted:
                color = colors.highlightedColor;
                break;
            case SelectionState.Pressed:
                color = colors.pressedColor;
                break;
            case SelectionState.Disabled:
                color = colors.disabledColor;
                break;
            default:
                color = Color.black;
                break;
            }

            // Inactive objects get no transition. Only ColorTint is handled, and any other
            // transition mode throws NotSupportedException while the object is active.
            if (gameObject.activeInHierarchy) {
                switch (transition) {
                case Transition.ColorTint:
                    // The multiply covers all four channels, alpha included: with a multiplier of
                    // 2, a colour of 0.5 becomes 1.0 in each channel.
                    ColorTween (color * colors.colorMultiplier, instant);
                    break;
                
                default:
                    throw new NotSupportedException ();
                }
            }
        }

        private void ColorTween (Color targetColor, bool instant)
        {
            // With no target graphic assigned, no child is tinted.
            if (targetGraphic == null) {
                return;
            }
            foreach (var graphic in Graphics) {
                // An instant change uses zero duration; the last two arguments ignore time scale
                // and fade alpha as well.
                graphic.CrossFadeColor (targetColor, instant ? 0f : colors.fadeDuration, true, true);
            }
        }
     
    }
