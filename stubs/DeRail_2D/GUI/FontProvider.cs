// Stand-in for the studio's unpublished DeRail_2D engine: GUI font registry (written from the game's callers).
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace DeRail_2D.Components.GUI
{
    /// <summary>Fonts by the names the GUI library uses.</summary>
    public static class FontProvider
    {
        static readonly Dictionary<string, SpriteFont> fonts = new Dictionary<string, SpriteFont>();

        public static void Add(string name, SpriteFont font)
        {
            lock (fonts)
                fonts[name] = font;
        }

        public static SpriteFont Get(string name)
        {
            lock (fonts)
            {
                SpriteFont font;
                if (!fonts.TryGetValue(name, out font))
                    throw new KeyNotFoundException("No GUI font registered as \"" + name + "\".");
                return font;
            }
        }
    }
}
