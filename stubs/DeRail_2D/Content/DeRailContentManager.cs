// Stand-in for the studio's unpublished DeRail_2D engine: content manager that loads real .xnb files or makes placeholders (written from the game's callers).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DeRail_2D.Content
{
    /// <summary>
    /// Loads a real .xnb when one exists; otherwise Texture2D -> flat-coloured placeholder,
    /// SpriteFont -> DejaVu Sans baked at the size in the name ("Impact_24" -> 24), Effect -> null.
    /// Safe to call from loader threads: the cache is locked, but never while graphics work is done.
    /// </summary>
    public class DeRailContentManager : ContentManager
    {
        const int DefaultTextureSize = 64, DefaultFontSize = 24;

        readonly Dictionary<string, object> cache = new Dictionary<string, object>();

        public DeRailContentManager(IServiceProvider services, string rootDirectory)
            : base(services, rootDirectory)
        {
        }

        public override T Load<T>(string assetName)
        {
            string name = Normalise(assetName);
            if (HasXnb(name))
                return base.Load<T>(name);
            if (typeof(T) == typeof(Effect))
                return default(T);
            if (typeof(T) == typeof(Texture2D))
                return (T)Cached(name, () => Placeholder(name, DefaultTextureSize, DefaultTextureSize));
            if (typeof(T) == typeof(SpriteFont))
                return (T)Cached("font:" + name, () => FontBuilder.Build(Device, FontSize(name)));
            return base.Load<T>(name);
        }

        /// <summary>The real texture if it exists, else a flat-coloured placeholder of that size (cached per name and size).</summary>
        public Texture2D LoadTexture(string assetName, int width, int height)
        {
            string name = Normalise(assetName);
            if (HasXnb(name))
                return base.Load<Texture2D>(name);
            return (Texture2D)Cached(name + "@" + width + "x" + height, () => Placeholder(name, width, height));
        }

        /// <summary>Backslashes and doubled slashes become single forward slashes.</summary>
        internal static string Normalise(string assetName)
        {
            string name = assetName.Replace('\\', '/');
            while (name.Contains("//"))
                name = name.Replace("//", "/");
            return name;
        }

        /// <summary>The trailing number of the asset name, or 24.</summary>
        internal static int FontSize(string name)
        {
            Match m = Regex.Match(name, @"(\d+)$");
            return m.Success ? int.Parse(m.Groups[1].Value) : DefaultFontSize;
        }

        /// <summary>The placeholder colour, derived from the name (same name, same colour).</summary>
        internal static Color ColourOf(string name)
        {
            uint h = 2166136261;
            foreach (char c in name)
                h = (h ^ c) * 16777619;
            return new Color(64 + (int)(h % 160), 64 + (int)(h / 160 % 160), 64 + (int)(h / 25600 % 160), 255);
        }

        bool HasXnb(string name)
        {
            return File.Exists(Path.Combine(RootDirectory, name + ".xnb"));
        }

        GraphicsDevice Device
        {
            get { return ((IGraphicsDeviceService)ServiceProvider.GetService(typeof(IGraphicsDeviceService))).GraphicsDevice; }
        }

        Texture2D Placeholder(string name, int width, int height)
        {
            Color[] pixels = new Color[width * height];
            Array.Fill(pixels, ColourOf(name));
            Texture2D texture = new Texture2D(Device, width, height);
            texture.SetData(pixels);
            return texture;
        }

        /// <summary>Returns the cached asset or makes it outside the lock (MonoGame may hand the work to the main thread).</summary>
        object Cached(string key, Func<object> make)
        {
            object asset;
            lock (cache)
                if (cache.TryGetValue(key, out asset))
                    return asset;
            object made = make();
            lock (cache)
            {
                if (cache.TryGetValue(key, out asset))
                {
                    (made as IDisposable)?.Dispose();
                    (made as SpriteFont)?.Texture.Dispose();
                    return asset;
                }
                cache[key] = made;
            }
            return made;
        }
    }
}
