// Stand-in for the game's missing SpriteFont assets (XNA content pipeline): bakes DejaVu Sans into a SpriteFont at run time.
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using StbTrueTypeSharp;

namespace DeRail_2D.Content
{
    /// <summary>Builds a SpriteFont of printable ASCII (32..126) from a TrueType file with StbTrueTypeSharp.</summary>
    internal static class FontBuilder
    {
        internal const string FontFile = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";
        const int First = 32, Count = 95, AtlasWidth = 512;

        static readonly object sync = new object();
        static byte[] ttf;

        /// <summary>A font whose line height (ascent + descent) is pixelHeight pixels.</summary>
        internal static SpriteFont Build(GraphicsDevice device, int pixelHeight)
        {
            byte[] data = LoadFile();

            // Bake into a 512-wide atlas, doubling its height until every visible glyph fits.
            StbTrueType.stbtt_bakedchar[] chars = new StbTrueType.stbtt_bakedchar[Count];
            byte[] alpha;
            int height = 64;
            while (true)
            {
                alpha = new byte[AtlasWidth * height];
                StbTrueType.stbtt_BakeFontBitmap(data, 0, pixelHeight, alpha, AtlasWidth, height, First, Count, chars);
                bool all = true;
                for (int i = 1; i < Count; i++)
                    all &= chars[i].x1 > chars[i].x0;
                if (all || height >= 4096)
                    break;
                height *= 2;
            }

            // Vertical metrics from the font's hhea table, at the scale the baker used.
            int ascent, descent, lineGap;
            float scale;
            using (StbTrueType.stbtt_fontinfo info = StbTrueType.CreateFont(data, 0))
            {
                ascent = Short(data, info.hhea + 4);
                descent = Short(data, info.hhea + 6);
                lineGap = Short(data, info.hhea + 8);
                scale = StbTrueType.stbtt_ScaleForPixelHeight(info, pixelHeight);
            }
            int baseline = (int)System.Math.Round(ascent * scale);
            int lineSpacing = (int)System.Math.Ceiling((ascent - descent + lineGap) * scale);

            // White glyphs, premultiplied alpha (like XNA 4.0 content-pipeline fonts).
            Color[] pixels = new Color[alpha.Length];
            for (int i = 0; i < alpha.Length; i++)
                pixels[i] = new Color(alpha[i], alpha[i], alpha[i], alpha[i]);
            Texture2D texture = new Texture2D(device, AtlasWidth, height);
            texture.SetData(pixels);

            List<Rectangle> bounds = new List<Rectangle>(), cropping = new List<Rectangle>();
            List<char> characters = new List<char>();
            List<Vector3> kerning = new List<Vector3>();
            for (int i = 0; i < Count; i++)
            {
                StbTrueType.stbtt_bakedchar c = chars[i];
                int w = c.x1 - c.x0, h = c.y1 - c.y0;
                bounds.Add(new Rectangle(c.x0, c.y0, w, h));
                cropping.Add(new Rectangle(0, baseline + (int)c.yoff, (int)System.Math.Round(c.xadvance), lineSpacing));
                characters.Add((char)(First + i));
                // Left bearing, glyph width, right bearing: they add up to the advance.
                kerning.Add(new Vector3(c.xoff, w, c.xadvance - c.xoff - w));
            }
            return new SpriteFont(texture, bounds, cropping, characters, lineSpacing, 0f, kerning, '?');
        }

        static byte[] LoadFile()
        {
            lock (sync)
            {
                if (ttf == null)
                {
                    if (!File.Exists(FontFile))
                        throw new FileNotFoundException("Font placeholders need DejaVu Sans (Debian package fonts-dejavu-core).", FontFile);
                    ttf = File.ReadAllBytes(FontFile);
                }
                return ttf;
            }
        }

        static int Short(byte[] data, int offset)
        {
            return (short)(data[offset] << 8 | data[offset + 1]);
        }
    }
}
