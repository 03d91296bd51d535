// Stand-in for the studio's unpublished DeRail_2D engine: GUI texture control (written from the game's callers).
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DeRail_2D.Components.GUI.Controls
{
    /// <summary>Draws Texture at its own size when one is set, otherwise its sprite with Animation.</summary>
    public class GUITexture : GUIControl
    {
        [XmlIgnore] public Texture2D Texture { get; set; }

        protected override void DrawVisual()
        {
            if (Texture != null)
                SpriteBatch.Draw(Texture, DrawPosition, Color);
            else
                base.DrawVisual();
        }

        protected override Rectangle MakeBounds()
        {
            if (Texture == null)
                return base.MakeBounds();
            return new Rectangle((int)DrawPosition.X, (int)DrawPosition.Y, Texture.Width, Texture.Height);
        }
    }
}
