// Stand-in for UnityEngine.U2D.SpriteAtlas: art is blank, so an atlas hands out a blank sprite named as asked.
namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        public bool isVariant { get { return false; } }
        public string tag { get { return name; } }
        public int spriteCount { get { return 0; } }
        public Sprite GetSprite(string name) { return new Sprite { name = name }; }
    }
}
