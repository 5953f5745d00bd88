/// <summary>
/// Scales the sprite so it covers the main orthographic camera's view, at Start and on each
/// FixedUpdate while ExecuteOnUpdate is true. The view height is orthographicSize * 2, and the
/// width follows from the screen aspect. With KeepAspectRatio the larger of the two axis ratios is
/// used for both axes, so the sprite fills the view and overflows on one axis; otherwise each axis
/// is stretched on its own. Example: size 5 on a 16:9 screen gives a 17.78 × 10 view, so a 4 × 4
/// sprite compares 4.44 with 2.5 and gets 4.44 on both axes. Without a sprite nothing changes.
/// </summary>
[UnityEngine.RequireComponent(typeof(UnityEngine.SpriteRenderer))]
public class AutoStretchSprite : UnityEngine.MonoBehaviour {
    public bool ExecuteOnUpdate = true;
	public bool KeepAspectRatio = true;
    private void FixedUpdate() {
        if (ExecuteOnUpdate) {
            this.Resize(this.KeepAspectRatio);
        }
    }
    private void Resize(bool keepAspect = false) {
        UnityEngine.SpriteRenderer spriteRenderer = base.GetComponent<UnityEngine.SpriteRenderer>();
        if (spriteRenderer.sprite == null) {
            return;
        }
        base.transform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
        float spriteWidth = spriteRenderer.sprite.bounds.size.x;
        float spriteHeight = spriteRenderer.sprite.bounds.size.y;
        float height = UnityEngine.Camera.main.orthographicSize * 2f;
        float width = height / (float) UnityEngine.Screen.height * (float) UnityEngine.Screen.width;
        UnityEngine.Vector3 scale = new UnityEngine.Vector3(1f, 1f, 1f);
        if (keepAspect) {
            UnityEngine.Vector2 spriteDimensionsRatio = new UnityEngine.Vector2(spriteWidth / spriteHeight, spriteHeight / spriteWidth);
            if (width / spriteWidth > height / spriteHeight) {
                scale.x = width / spriteWidth;
                scale.y = scale.x * spriteDimensionsRatio.y;
            }
            else {
                scale.y = height / spriteHeight;
                scale.x = scale.y * spriteDimensionsRatio.x;
            }
        }
        else {
            scale.x = width / spriteWidth;
            scale.y = height / spriteHeight;
        }
        base.transform.localScale = scale;
    }
    private void Start() {
        this.Resize(this.KeepAspectRatio);
    }
}
