// Stand-in for the studio's unpublished sprite/tile engine: visual tilesets (written from the game's callers).
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using static Sprites.DataFile;
using DeRail_2D.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Tilesets
{
    /// <summary>
    /// A tile sheet: tile ID i is column i % Columns, row i / Columns.
    /// </summary>
    public class Tileset
    {
        public string Name { get; set; }
        /// <summary>Size a tile is drawn at.</summary>
        public Vector2 TileSize { get; set; }

        internal Texture2D Texture;
        internal int Columns;
        internal Point SourceSize;

        /// <summary>
        /// Reads every *.tileset file in Content/Tilesets (the world-object tilesets are *.xml and
        /// not read here) and loads each sheet.
        /// </summary>
        public static List<Tileset> LoadTilesets(ContentManager content)
        {
            List<Tileset> list = new List<Tileset>();
            string folder = Path.Combine(content == null ? "Content" : content.RootDirectory, "Tilesets");
            if (!Directory.Exists(folder))
                return list;
            string[] files = Directory.GetFiles(folder, "*.tileset");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                XElement e = XDocument.Load(file).Root;
                Tileset ts = new Tileset();
                ts.Name = Attr(e, "Name", file);
                ts.SourceSize = new Point(Int(e, "TileWidth", file), Int(e, "TileHeight", file));
                ts.Columns = Math.Max(1, Int(e, "Columns", file));
                ts.TileSize = new Vector2(ts.SourceSize.X, ts.SourceSize.Y);
                DeRailContentManager derail = content as DeRailContentManager;
                if (derail != null)
                    // A placeholder sheet is square: Columns x Columns tiles.
                    ts.Texture = derail.LoadTexture(Attr(e, "Texture", file), ts.Columns * ts.SourceSize.X, ts.Columns * ts.SourceSize.Y);
                list.Add(ts);
            }
            return list;
        }

        internal Rectangle SourceRect(int id)
        {
            return new Rectangle(id % Columns * SourceSize.X, id / Columns * SourceSize.Y, SourceSize.X, SourceSize.Y);
        }
    }
}
