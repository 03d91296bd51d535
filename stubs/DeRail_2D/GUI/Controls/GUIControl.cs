// Stand-in for the studio's unpublished DeRail_2D engine: GUI base control (written from the game's callers).
using System;
using System.Reflection;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DeRail_2D.Components.GUI.Controls
{
    /// <summary>
    /// A control of a GUI screen, read from the GUI library: position, optional sprite drawn with
    /// its Animation, focus flags and the names of its press, update and focus callbacks.
    /// </summary>
    public class GUIControl
    {
        static Texture2D pixel;
        global::Sprites.Sprite sprite;
        Color color = Color.White;
        string colorName;

        [XmlAttribute] public string Name = "";
        /// <summary>Position relative to the parent container (or the screen).</summary>
        [XmlAttribute] public float X;
        [XmlAttribute] public float Y;
        /// <summary>FontProvider name of the text font.</summary>
        [XmlAttribute] public string Font = "Arial";
        /// <summary>Sprite id of the control's visual; -1 for none.</summary>
        [XmlAttribute] public int SpriteID = -1;
        [XmlAttribute] public string Animation { get; set; } = "";
        [XmlAttribute] public bool CanHaveFocus { get; set; }
        [XmlAttribute] public bool Visible { get; set; } = true;
        /// <summary>Callback names registered with GUIDelegateManager.Add.</summary>
        [XmlAttribute] public string OnPress;
        [XmlAttribute] public string OnUpdate;
        [XmlAttribute] public string OnFocus;

        /// <summary>Colour by name ("White") or as "r,g,b[,a]".</summary>
        [XmlAttribute("Color")]
        public string ColorName
        {
            get { return colorName; }
            set { colorName = value; color = ParseColor(value); }
        }

        [XmlIgnore] public Color Color { get { return color; } set { color = value; } }
        [XmlIgnore] public Vector2 Position { get { return new Vector2(X, Y); } }
        [XmlIgnore] public SpriteBatch SpriteBatch { get { return DeRailGame.Instance.SpriteBatch; } }
        /// <summary>Absolute screen position.</summary>
        [XmlIgnore] public Vector2 DrawPosition { get { return Parent == null ? Position : Parent.DrawPosition + Position; } }

        internal GUIControl Parent;
        internal bool Focused;

        public GUIControl()
        {
        }

        /// <summary>Looks up the sprite; runs on the main thread before the first update or draw.</summary>
        public virtual void Initialize()
        {
            sprite = SpriteID >= 0 ? DeRailGame.Instance.SpriteManager.GetSprite(SpriteID) : null;
        }

        /// <summary>Draws the focus highlight and the visual; false when the control is hidden.</summary>
        public virtual bool Draw()
        {
            if (!Visible)
                return false;
            if (Focused)
            {
                Rectangle r = MakeBounds();
                r.Inflate(8, 4);
                if (pixel == null || pixel.IsDisposed || pixel.GraphicsDevice != SpriteBatch.GraphicsDevice)
                {
                    pixel = new Texture2D(SpriteBatch.GraphicsDevice, 1, 1);
                    pixel.SetData(new[] { Color.White });
                }
                SpriteBatch.Draw(pixel, r, new Color(255, 200, 0, 70));
                SpriteBatch.Draw(pixel, new Rectangle(r.X - 6, r.Y, 4, r.Height), new Color(255, 200, 0));
            }
            DrawVisual();
            return true;
        }

        protected virtual void DrawVisual()
        {
            DrawSprite(Color);
        }

        protected void DrawSprite(Color tint)
        {
            if (sprite != null && !string.IsNullOrEmpty(Animation))
                sprite.Draw(DrawPosition, Animation, false, 0, SpriteBatch.GraphicsDevice.Viewport.Bounds, SpriteBatch, tint);
        }

        /// <summary>Screen rectangle of the visual (the sprite frame; a point when there is none).</summary>
        protected virtual Rectangle MakeBounds()
        {
            Vector2 p = DrawPosition;
            if (sprite == null || string.IsNullOrEmpty(Animation))
                return new Rectangle((int)p.X, (int)p.Y, 0, 0);
            return new Rectangle((int)(p.X - sprite.Offset.X), (int)(p.Y - sprite.Offset.Y), (int)sprite.SpriteSize.X, (int)sprite.SpriteSize.Y);
        }

        static Color ParseColor(string s)
        {
            if (string.IsNullOrEmpty(s))
                return Color.White;
            string[] parts = s.Split(',');
            if (parts.Length >= 3)
                return new Color(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]), parts.Length > 3 ? int.Parse(parts[3]) : 255);
            PropertyInfo named = typeof(Color).GetProperty(s.Trim(), BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (named == null || named.PropertyType != typeof(Color))
                throw new FormatException("Unknown GUI colour \"" + s + "\".");
            return (Color)named.GetValue(null);
        }
    }
}
