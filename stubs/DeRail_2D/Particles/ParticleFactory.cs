// Stand-in for the studio's unpublished DeRail_2D engine: shared particle resources (written from the game's callers).
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DeRail_2D.Components.Objects.Particles
{
    /// <summary>
    /// Makes the resources all particle systems share: a small white dot drawn for systems that
    /// have no texture.
    /// </summary>
    public static class ParticleFactory
    {
        internal static Texture2D Dot { get; private set; }

        public static void Initialize(GraphicsDevice device)
        {
            if (device == null || Dot != null)
                return;
            Color[] pixels = new Color[8 * 8];
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = Color.White;
            Dot = new Texture2D(device, 8, 8);
            Dot.SetData(pixels);
        }
    }
}
