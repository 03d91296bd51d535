/*
 * A platform enemy with an Enabled switch that Reset turns back on. Its collision box is shared
 * through GlobalSettings: the first instance built while the stored width is negative publishes
 * its own box, cut to 8 pixels tall from its origin, and later instances copy that box.
 */
using Microsoft.Xna.Framework;
using JumpnBounce.Statics;
using Sprites;

namespace JumpnBounce.Objects.Enemies
{
    public class PlatformEnemy : Enemy, global::JumpnBounce.Interfaces.IMakeEnemyTurn
    {
        public bool Enabled { get; set; }

        public PlatformEnemy(Vector2 position, Sprite sprite, string animation)
            : base(position, sprite, animation)
        {
            Enabled = true;
            if (GlobalSettings.Instance.PlatformBounds.Width < 0)
            {
                BoundingRectangle.Y = 0;
                BoundingRectangle.Height = 8;
                GlobalSettings.Instance.PlatformBounds = BoundingRectangle;
            }
            else
            {
                BoundingRectangle = GlobalSettings.Instance.PlatformBounds;
            }
            TransformedBoundingRectangle = CalculateTransformedBoundingRectangle(Position);
        }

        public override void Reset()
        {
            base.Reset();
            Enabled = true;
        }
    }
}
