// Stand-in for the studio's unpublished sprite/tile engine: tile maps, layers and tiles (written from the game's callers).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Xml.Linq;
using static Sprites.DataFile;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tilesets
{
    /// <summary>
    /// One placed tile: top-left corner in world pixels and the tile ID.
    /// </summary>
    public class Tile
    {
        public Vector2 Position { get; set; }
        public int TileID { get; set; }
    }

    /// <summary>
    /// Tiles of one tileset (a visual tileset, or a world-object tileset by name).
    /// </summary>
    public class TileLayer
    {
        public string TilesetName { get; set; }
        public Vector2 Grid { get; set; }
        public List<Tile> Tiles { get; } = new List<Tile>();
    }

    /// <summary>
    /// A level map read from Content/Maps/&lt;level&gt;.map (or the gzip-compressed .compmap).
    /// </summary>
    public class Tilemap
    {
        public List<TileLayer> TileLayers { get; } = new List<TileLayer>();
        public int NumLayers { get { return TileLayers.Count; } }
        /// <summary>Area tiles are drawn into; tiles outside it are skipped.</summary>
        public Rectangle View { get; set; }
        /// <summary>Added to every tile position when drawing.</summary>
        public Vector2 Position { get; set; }

        public static Tilemap LoadMap(string levelName)
        {
            using (Stream s = File.OpenRead("Content/Maps/" + levelName + ".map"))
                return Read(s, levelName + ".map");
        }

        public static Tilemap LoadCompressedMap(string levelName)
        {
            using (Stream s = File.OpenRead("Content/Maps/" + levelName + ".compmap"))
            using (GZipStream gz = new GZipStream(s, CompressionMode.Decompress))
                return Read(gz, levelName + ".compmap");
        }

        internal static Tilemap Read(Stream stream, string file)
        {
            XElement root = XDocument.Load(stream).Root;
            if (root.Name != "Map")
                throw new InvalidDataException(file + ": root element must be <Map>");
            Tilemap map = new Tilemap();
            foreach (XElement l in root.Elements("Layer"))
            {
                TileLayer layer = new TileLayer();
                layer.TilesetName = Attr(l, "Tileset", file);
                layer.Grid = new Vector2(Num(l, "GridX", file), Num(l, "GridY", file));
                foreach (XElement t in l.Elements("Tile"))
                    layer.Tiles.Add(new Tile { Position = new Vector2(Num(t, "X", file), Num(t, "Y", file)), TileID = (int)Num(t, "ID", file) });
                map.TileLayers.Add(layer);
            }
            return map;
        }

        /// <summary>
        /// Extent of all tiles in pixels (a tile covers one grid cell): X top, Y right, Z bottom,
        /// W left. Zero for an empty map.
        /// </summary>
        public Vector4 GetEdges()
        {
            bool any = false;
            float top = 0, right = 0, bottom = 0, left = 0;
            foreach (TileLayer layer in TileLayers)
                foreach (Tile t in layer.Tiles)
                {
                    float r = t.Position.X + layer.Grid.X, b = t.Position.Y + layer.Grid.Y;
                    top = any ? Math.Min(top, t.Position.Y) : t.Position.Y;
                    left = any ? Math.Min(left, t.Position.X) : t.Position.X;
                    right = any ? Math.Max(right, r) : r;
                    bottom = any ? Math.Max(bottom, b) : b;
                    any = true;
                }
            return new Vector4(top, right, bottom, left);
        }

        /// <summary>
        /// Draws the tiles of every layer that has a tileset, offset by Position, that fall within
        /// View; begins and ends the batch itself. Returns the number of tiles drawn.
        /// </summary>
        public int Draw(List<Tileset> tilesets, SpriteBatch batch)
        {
            int drawn = 0;
            batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            foreach (TileLayer layer in TileLayers)
            {
                Tileset ts = tilesets.Find(x => x.Name == layer.TilesetName);
                if (ts == null || ts.Texture == null)
                    continue;
                foreach (Tile t in layer.Tiles)
                {
                    Vector2 p = t.Position + Position;
                    Rectangle dest = new Rectangle((int)Math.Floor(p.X), (int)Math.Floor(p.Y), (int)ts.TileSize.X, (int)ts.TileSize.Y);
                    if (!dest.Intersects(View))
                        continue;
                    batch.Draw(ts.Texture, dest, ts.SourceRect(t.TileID), Color.White);
                    drawn++;
                }
            }
            batch.End();
            return drawn;
        }
    }
}
