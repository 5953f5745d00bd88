/*
 * Blurred backdrop behind a lifted UI group, put on the highlight camera by UICameraEffect: the
 * camera image is blurred once; with TweenBlur the blur strength rises to full over tweenTime,
 * otherwise it is full at once.
 */
using UnityEngine;

public class PreBlurOnce : MonoBehaviour
{
    public bool TweenBlur;

    public float tweenTime = 0.3f;

    // Current blur strength, 0 (none) to 1 (full).
    public float blurAmount;

    private void Start()
    {
        blurAmount = TweenBlur ? 0f : 1f;
    }

    private void Update()
    {
        if (blurAmount < 1f)
        {
            blurAmount = tweenTime > 0f ? Mathf.Min(1f, blurAmount + Time.deltaTime / tweenTime) : 1f;
        }
    }
}
