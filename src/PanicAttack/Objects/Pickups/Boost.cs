/*
 * A hidden pickup that, when collected, sets the current player's BoostTime to
 * GlobalSettings.Instance.BoostLevel4.
 */
using JumpnBounce.Objects.Pickups;
using Microsoft.Xna.Framework;
using JumpnBounce.ParticleSystems;
using JumpnBounce.Objects;
using JumpnBounce;

namespace PanicAttack.Objects.Pickups
{
    public class Boost : Pickup
    {
        public Boost(Vector2 position) : base(position, null, "") { DrawEnabled = false; }

        public override void OnPickup()
        {
            JumpnBounce.Objects.PlayerObject.Current.BoostTime = JumpnBounce.Statics.GlobalSettings.Instance.BoostLevel4;
            Enabled = true;
        }
    }
}
