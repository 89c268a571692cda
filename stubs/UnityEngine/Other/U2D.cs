// Stand-in for Unity's UnityEngine.U2D.SpriteAtlas (not available here): only the members this project calls.
// An atlas holds its sprites in a list; nothing is packed.
using System.Collections.Generic;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        internal readonly List<Sprite> sprites = new List<Sprite>();

        public int spriteCount => sprites.Count;

        public int GetSprites(Sprite[] sprites)
        {
            int n = System.Math.Min(sprites.Length, this.sprites.Count);
            for (int i = 0; i < n; i++) sprites[i] = this.sprites[i];
            return n;
        }
    }
}
