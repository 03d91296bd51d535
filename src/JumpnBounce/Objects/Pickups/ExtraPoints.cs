using JumpnBounce.ParticleSystems;
using Microsoft.Xna.Framework;
using Sprites;

namespace JumpnBounce.Objects.Pickups
{
    /// <summary>
    /// Pickup worth a configurable score, shown by a particle system chosen by that value.
    /// </summary>
    public class ExtraPoints : Pickup
    {
        private int Value = 100;

        /// <summary>
        /// Extra points pickup created at the given position
        /// </summary>
        /// <param name="position">Position initial</param>
        /// <param name="sprite">Sprite for the object</param>
        /// <param name="value">Value of the extra points</param>
        public ExtraPoints(Vector2 position, int value, Sprite sprite)
            : base(position, sprite, "Idle")
        {
            Value = value;
        }

        /// <summary>
        /// Called when picked up
        /// </summary>
        override public void OnPickup()
        {
            // The 16-pixel offset centres the effect on the 32x32 pickup.
            PickupPS.GetSystem(Value).Spawn(
                Position + new Vector2(16, 16));
            base.OnPickup();
        }
    }
}
