/*
 * Draws a sprite animation tinted white at about half alpha (127 of 255), at its position relative
 * to the viewport.
 */
using DeRail_2D.Components.Objects;
using DeRail_2D.Components.GameStates;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PanicAttack.Objects.Special
{
    public class Ghost : AnimatedObject
    {
        public Color ColorOverlay = new Color(255, 255, 255, 127);

        public Ghost(Sprites.Sprite sprite)
            : base(Vector2.Zero, sprite, "")
        {
        }

        public override void Draw(GameTime gameTime)
        {
            if (Sprite == null)
                return;
            // The constructor sets an empty animation, so nothing is drawn until Animation is
            // given a name.
            if (Animation == "")
                return;

            Sprite.Draw(
                Position - ViewPort.Position,
                Animation,
                Idle,
                seed,
                ViewPort.View,
                SpriteBatch,
                ColorOverlay);
        }
    }
}
