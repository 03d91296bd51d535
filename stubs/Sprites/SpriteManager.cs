// Stand-in for the studio's unpublished sprite/tile engine: registry of the loaded sprites (written from the game's callers).
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;

namespace Sprites
{
    /// <summary>
    /// Holds one shared instance per sprite id and advances all their animations.
    /// </summary>
    public class SpriteManager
    {
        readonly Dictionary<int, Sprite> sprites = new Dictionary<int, Sprite>();
        readonly object sync = new object();

        /// <summary>
        /// The sprite registered under sid, or null when there is none.
        /// </summary>
        public Sprite GetSprite(int sid)
        {
            lock (sync)
            {
                Sprite sprite;
                return sprites.TryGetValue(sid, out sprite) ? sprite : null;
            }
        }

        /// <summary>
        /// Advances every animation of every sprite.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            float seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
            lock (sync)
            {
                foreach (Sprite sprite in sprites.Values)
                    foreach (SpriteAnimation anim in sprite.animations)
                        anim.Update(seconds);
            }
        }

        internal void Register(int sid, Sprite sprite)
        {
            lock (sync)
            {
                if (sprites.ContainsKey(sid))
                    throw new InvalidDataException("Sprite id " + sid + " is defined twice (" + sprites[sid].Name + ", " + sprite.Name + ")");
                sprite.SID = sid;
                sprites[sid] = sprite;
            }
        }
    }
}
