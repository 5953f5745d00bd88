/// <summary>
/// Thirteen asset kinds with implicit values from UIImageSprite at 0, so inserting an entry shifts
/// every later stored number.
/// </summary>
public enum AssetRevertType
{
      UIImageSprite
     ,PrefabMatTex
     ,AnimatorRTCtrl
     ,MeshOnFilter
     ,MaterialTex
     ,UITextFont
     ,ButtonWrapSprite
     ,ZUITitleChangeSprite
     ,SpriteRendererSprite
     ,ZUIRichTextFont
     ,MeshCollider
     ,SkinnedMeshRenderer
     ,ShaderProperty
}
