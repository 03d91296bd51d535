/*
 * A pickup shown with its Idle animation. When it is collected, it spawns an effect from pickup
 * particle system 1 at a point 16 pixels right and down of its position, then runs the base pickup
 * handling.
 */
using Microsoft.Xna.Framework;
using Sprites;
using DeRail_2D.Components.Objects;
using JumpnBounce.Statics;
using JumpnBounce.ParticleSystems;

namespace JumpnBounce.Objects.Pickups
{
    public class ExtraBall : Pickup
    {
        public ExtraBall(Vector2 position, Sprite sprite)
            : base(position, sprite, "Idle")
        {

        }

        public override void OnPickup()
        {
            PickupPS.GetSystem(1).Spawn(Position + new Vector2(16, 16));
            base.OnPickup();
        }
    }
}
