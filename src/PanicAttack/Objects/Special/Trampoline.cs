/*
 * Static solid that plays its "Hit" animation whenever the player touches it and goes back to
 * "Idle" once that animation has ended. The switch back is made in Draw, because UpdateLogic is
 * empty and only the draw manager is subscribed here.
 */
using System;
using DeRail_2D.Components.Objects;
using Microsoft.Xna.Framework;
using DeRail_2D.Components.Physics;
using DeRail_2D.Components.GameStates;
using PanicAttack.Interfaces;
using JumpnBounce.Objects;
using JumpnBounce.Statics;
using Sprites;

namespace PanicAttack.Objects.Special
{
    public class Trampoline : AnimatedObject, IAmSolid
    {
        int numupdates = 0;
        public bool Enabled { get; set; }
        /// <summary>
        /// Holds the animation last started by OnCollide, or Idle from the constructor; Draw checks
        /// it to end the hit.
        /// </summary>
        protected SpriteAnimation Anim;

        public Trampoline(Vector2 position, Sprites.Sprite sprite, Rectangle bounds)
            : base(position, sprite, "Idle")
        {
            BoundingRectangle = bounds;
            TransformedBoundingRectangle = this.CalculateTransformedBoundingRectangle(Position);

            physicsTypes.Add(PhysicsTypes.PT_STATIC);
            collisionTypes.Add(StaticCollisionTypes.CT_WORLD);
            Enabled = true;

            // Anim stays null for a null sprite.
            if (sprite != null)
                Anim = sprite.GetAnimation("Idle");
        }

        public override void Register(ObjectManager objectmanager)
        {            
            GameState.Current.GetDrawManager("BasicDrawManager").Subscribe(this);
            base.Register(objectmanager);
            this.UpdateNode();
        }

        public override void UpdateLogic(GameTime gameTime)
        {
            
        }

        public override void Draw(GameTime gameTime)
        {
            // The name check keeps the end of the Idle animation from doing anything; after the
            // switch, Anim still refers to the hit animation, so this keeps setting Idle on later
            // frames.
            if(Anim != null && Anim.Ended && Anim.Name=="Hit")
                Animation = "Idle";
            base.Draw(gameTime);
        }

        public override void OnCollide(DeRailObject obj, Vector2 me_v1, Vector2 me_v2, Vector2 other_v1, Vector2 other_v2)
        {
            if (obj is PlayerObject && Sprite != null)
            {
                // Anim is pointed at the hit animation and started, so Draw can later see when it
                // has ended.
                Animation = "Hit";
                Anim = Sprite.GetAnimation(Animation);
                Anim.Start();
            }            
            base.OnCollide(obj, me_v1, me_v2, other_v1, other_v2);
        }

        public override void Reset()
        {
            base.Reset();
            numupdates = 0;
            Enabled = true;
        }
    }
}
