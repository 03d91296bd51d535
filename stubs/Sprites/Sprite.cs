// Stand-in for the studio's unpublished sprite/tile engine: sprite definitions, drawing and loading (written from the game's callers).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using static Sprites.DataFile;
using DeRail_2D.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Sprites
{
    /// <summary>
    /// A sheet with named frames and animations. One shared instance per id; objects pass a seed
    /// to offset the phase of looped animations.
    /// </summary>
    public class Sprite
    {
        Frame[] frames;
        Animation[] definitions;

        /// <summary>Runtime state of each animation, in the order of Animations.</summary>
        public readonly List<SpriteAnimation> animations = new List<SpriteAnimation>();

        internal Texture2D Texture;

        /// <summary>Id the sprite is registered under in the SpriteManager.</summary>
        public int SID { get; internal set; }

        public string Name { get; set; }

        public Frame[] Frames
        {
            get { return frames; }
            set { frames = value; Build(); }
        }

        public Animation[] Animations
        {
            get { return definitions; }
            set { definitions = value; Build(); }
        }

        /// <summary>Size of the first frame.</summary>
        public Vector2 SpriteSize
        {
            get
            {
                if (frames == null || frames.Length == 0)
                    return Vector2.Zero;
                Rectangle r = frames[0].BaseFrame.Source;
                return new Vector2(r.Width, r.Height);
            }
        }

        /// <summary>Pivot of the first frame: Position - Offset is the top-left corner.</summary>
        public Vector2 Offset
        {
            get
            {
                if (frames == null || frames.Length == 0)
                    return Vector2.Zero;
                Point p = frames[0].BaseFrame.Pivot;
                return new Vector2(p.X, p.Y);
            }
        }

        /// <summary>
        /// The named animation; null for an empty name (nothing shown), throws for an unknown one.
        /// </summary>
        public SpriteAnimation GetAnimation(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            SpriteAnimation anim = Find(name);
            if (anim == null)
                throw new KeyNotFoundException("Sprite " + SID + " (" + Name + ") has no animation \"" + name + "\"");
            return anim;
        }

        public void Draw(Vector2 screenPos, string animation, bool idle, int seed, Rectangle view, SpriteBatch batch)
        {
            Draw(screenPos, animation, idle, seed, view, batch, Color.White);
        }

        /// <summary>
        /// Draws the current frame of the animation with its pivot at screenPos into the begun
        /// batch. Idle shows the first frame; the seed shifts the frame of looped animations.
        /// An empty or unknown animation draws nothing, as does a frame outside the view.
        /// </summary>
        public void Draw(Vector2 screenPos, string animation, bool idle, int seed, Rectangle view, SpriteBatch batch, Color tint)
        {
            if (Texture == null || string.IsNullOrEmpty(animation))
                return;
            SpriteAnimation anim = Find(animation);
            if (anim == null || anim.Frames.Length == 0)
                return;
            int count = anim.Frames.Length;
            long index = idle ? 0 : anim.Looped ? (long)anim.CurrentFrame + seed : anim.CurrentFrame;
            BaseFrame frame = anim.Frames[(int)((index % count + count) % count)].BaseFrame;
            Vector2 topLeft = screenPos - new Vector2(frame.Pivot.X, frame.Pivot.Y);
            Rectangle bounds = new Rectangle((int)Math.Floor(topLeft.X), (int)Math.Floor(topLeft.Y), frame.Source.Width, frame.Source.Height);
            if (!bounds.Intersects(view))
                return;
            batch.Draw(Texture, topLeft, frame.Source, tint);
        }

        /// <summary>
        /// Reads every sprite definition (*.xml) in the folder, loads its sheet and registers it
        /// under its ID.
        /// </summary>
        public static void LoadAllInFolder(string folder, SpriteManager manager, ContentManager content)
        {
            string[] files = Directory.GetFiles(folder.Replace('\\', '/'), "*.xml");
            Array.Sort(files, StringComparer.Ordinal);
            DeRailContentManager derail = content as DeRailContentManager;
            foreach (string file in files)
            {
                int id;
                Sprite sprite = FromXml(file, out id);
                if (derail != null)
                {
                    Point size = sprite.SheetSize();
                    sprite.Texture = derail.LoadTexture("Sprites/" + sprite.Name, size.X, size.Y);
                }
                manager.Register(id, sprite);
            }
        }

        /// <summary>
        /// Parses one definition: &lt;Sprite ID Name&gt; with &lt;Frame&gt; and &lt;Animation&gt; children.
        /// </summary>
        internal static Sprite FromXml(string file, out int id)
        {
            XElement root = XDocument.Load(file).Root;
            if (root.Name != "Sprite")
                throw new InvalidDataException(file + ": root element must be <Sprite>");
            id = Int(root, "ID", file);
            Sprite sprite = new Sprite();
            sprite.Name = Attr(root, "Name", file);
            sprite.Frames = root.Elements("Frame").Select(f => new Frame(Attr(f, "Name", file),
                new BaseFrame(new Rectangle(Int(f, "X", file), Int(f, "Y", file), Int(f, "Width", file), Int(f, "Height", file)),
                    new Point(Int(f, "PivotX", file), Int(f, "PivotY", file))))).ToArray();
            sprite.Animations = root.Elements("Animation").Select(a =>
            {
                string[] names = Attr(a, "Frames", file).Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
                Animation anim = new Animation(Attr(a, "Name", file), names, Int(a, "Rate", file));
                XAttribute loop = a.Attribute("Loop");
                anim.Looped = loop == null || bool.Parse(loop.Value);
                return anim;
            }).ToArray();
            return sprite;
        }

        /// <summary>Smallest sheet that covers every frame.</summary>
        internal Point SheetSize()
        {
            Point size = new Point(1, 1);
            foreach (Frame f in frames ?? new Frame[0])
            {
                size.X = Math.Max(size.X, f.BaseFrame.Source.Right);
                size.Y = Math.Max(size.Y, f.BaseFrame.Source.Bottom);
            }
            return size;
        }

        SpriteAnimation Find(string name)
        {
            foreach (SpriteAnimation anim in animations)
                if (anim.Name == name)
                    return anim;
            return null;
        }

        /// <summary>
        /// Rebuilds the runtime animations, resolving frame names against Frames.
        /// </summary>
        void Build()
        {
            animations.Clear();
            if (definitions == null)
                return;
            foreach (Animation def in definitions)
            {
                Frame[] resolved = def.FrameNames.Select(n =>
                {
                    Frame f = frames == null ? null : Array.Find(frames, x => x.Name == n);
                    if (f == null)
                        throw new InvalidDataException("Sprite " + Name + ": animation " + def.Name + " uses unknown frame " + n);
                    return f;
                }).ToArray();
                animations.Add(new SpriteAnimation(def, resolved));
            }
        }
    }
}
