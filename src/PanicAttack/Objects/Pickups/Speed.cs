/*
 * A speed pickup whose instances all share one static PlayerSpeedMod. Picking it up adds that mod
 * to the current player's SpeedMods list, or extends its remaining time if it is already there. It
 * also plays a cue and activates a text object that the pickup registers alongside itself.
 */
#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using static JumpnBounce.Objects.PlayerObject;

using DeRail_2D;
using DeRail_2D.Components.Objects;
using DeRail_2D.Components.Objects.Particles;
using DeRail_2D.Components.GameStates;
using DeRail_2D.Components.Physics;
using DeRail_2D.Components.Sound;
using JumpnBounce.Statics;
using DeRail_2D.Lib.XACT3;
using JumpnBounce.Objects.Pickups;
using JumpnBounce;
#endregion

namespace PanicAttack.Objects.Pickups
{
    public class Speed : Pickup
    {
        #region Variables
        /// <summary>
        /// Shared by every Speed instance, so constructing or resetting any one of them zeroes the
        /// time and bonus for all of them.
        /// </summary>
        public static PlayerSpeedMod SpeedMod;
        #endregion

        #region Constructors

        #region Instances
        public PickupText Text;
        #endregion
        public Speed(Vector2 position, Sprites.Sprite sprite, Rectangle bounds)
            : base(position, sprite, "Idle")
        {
            BoundingRectangle = bounds;
            TransformedBoundingRectangle = CalculateTransformedBoundingRectangle(Position);

            // The first instance creates the mod with zero bonus and time and the decay from
            // GlobalSettings; later instances only clear it.
            if (Speed.SpeedMod == null)
            {
                Speed.SpeedMod = new PlayerSpeedMod(0, 0, GlobalSettings.Instance.SpeedPickupDecay);
                Speed.SpeedMod.OutOfTimeSound = "SpeedStop";
            }
            else
            {
                Speed.SpeedMod.RemainingTime = 0;
                Speed.SpeedMod.SpeedAdd = 0;
            }

            // Without a sprite the text sits at the given position, otherwise at the sprite's
            // center; for example, a 32x32 sprite puts it 16,16 from Position.
            if(sprite == null)
                Text = new PickupText(position, DeRailGame.Instance.SpriteManager.GetSprite((int)PickupText.SpriteID.TEXT_SPEED), "Idle");
            else
                Text = new PickupText(Position + new Vector2(sprite.SpriteSize.X, sprite.SpriteSize.Y) / 2, DeRailGame.Instance.SpriteManager.GetSprite((int)PickupText.SpriteID.TEXT_SPEED), "Idle");
        }
        #endregion

        #region Methods

        public override void Register(ObjectManager objectmanager)
        {
            base.Register(objectmanager);

            ObjectManager.RegisterObject(Text);
        }

        public override void OnPickup()
        {
            SpeedMod.Finished = false;
            SpeedMod.SpeedAdd = GlobalSettings.Instance.SpeedPickupIncrease;

            // Pickups stack: a second pickup while the mod is still in the player's list adds
            // another SpeedPickupTime, so 5 s twice gives 10 s, while the bonus stays at
            // SpeedPickupIncrease instead of doubling.
            if (JumpnBounce.Objects.PlayerObject.Current.SpeedMods.Contains(SpeedMod))
                SpeedMod.RemainingTime += GlobalSettings.Instance.SpeedPickupTime;
            else
            {
                SpeedMod.RemainingTime = GlobalSettings.Instance.SpeedPickupTime;
                JumpnBounce.Objects.PlayerObject.Current.SpeedMods.Add(SpeedMod);
            }

            SoundManager.PlayCue("SpeedPickUp", SpeedMod, false, true);
            Animation = "Active";
            DrawEnabled = true;
            Text.Activate();
            // base.OnPickup runs last, after the mod, sound, animation and text have been set up.
            base.OnPickup();
        }

        public override void Reset()
        {
            base.Reset();

            SpeedMod.RemainingTime = 0;
            SpeedMod.SpeedAdd = 0;
        }
        #endregion
    }
}
