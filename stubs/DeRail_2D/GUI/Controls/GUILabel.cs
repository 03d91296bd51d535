// Stand-in for the studio's unpublished DeRail_2D engine: GUI text label (written from the game's callers).
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DeRail_2D.Components.GUI.Controls
{
    /// <summary>Horizontal placement of a label's lines relative to its position.</summary>
    public enum GUIAlign { Left, Center, Right }

    /// <summary>A control that draws its Caption (lines split at '\n') in its font and Color.</summary>
    public class GUILabel : GUIControl
    {
        [XmlAttribute] public string Caption { get; set; } = "";
        [XmlAttribute] public GUIAlign Align { get; set; }

        protected override void DrawVisual()
        {
            // The sprite behind a label is not tinted: Color is the text colour.
            DrawSprite(Color.White);
            if (string.IsNullOrEmpty(Caption))
                return;
            SpriteFont font = FontProvider.Get(Font);
            // A button that cannot be chosen right now (a press callback but no focus) is dimmed.
            Color textColor = Focused ? Color.Yellow : !CanHaveFocus && !string.IsNullOrEmpty(OnPress) ? Color.Gray : Color;
            Vector2 pos = DrawPosition;
            foreach (string line in Caption.Split('\n'))
            {
                Vector2 at = new Vector2((int)(pos.X - Indent(font, line)), (int)pos.Y);
                SpriteBatch.DrawString(font, line, at + new Vector2(2, 2), new Color(0, 0, 0, (int)textColor.A));
                SpriteBatch.DrawString(font, line, at, textColor);
                pos.Y += font.LineSpacing;
            }
        }

        protected override Rectangle MakeBounds()
        {
            Rectangle bounds = base.MakeBounds();
            if (string.IsNullOrEmpty(Caption))
                return bounds;
            SpriteFont font = FontProvider.Get(Font);
            Vector2 pos = DrawPosition;
            foreach (string line in Caption.Split('\n'))
            {
                Vector2 size = font.MeasureString(line);
                bounds = Rectangle.Union(bounds, new Rectangle((int)(pos.X - Indent(font, line)), (int)pos.Y, (int)size.X, font.LineSpacing));
                pos.Y += font.LineSpacing;
            }
            return bounds;
        }

        float Indent(SpriteFont font, string line)
        {
            if (Align == GUIAlign.Left)
                return 0;
            float width = font.MeasureString(line).X;
            return Align == GUIAlign.Center ? width / 2 : width;
        }
    }
}
