/*
 * Makes a collectible 32 by 32 box at its position, floating and colliding with enemies, objects,
 * players and world. The first player contact disables and hides it and calls OnPickup, which
 * starts the player's pickup animation. Subclasses such as ExtraPoints add their own effect and
 * then call the base. Reset makes it collectible and visible again.
 */
using System;
using Sprites;
using DeRail_2D.Components.Objects;
using DeRail_2D.Components.Physics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace JumpnBounce.Objects.Pickups
{
    public class Pickup : AnimatedObject
    {
        public bool Enabled
        {
            get;
            set;
        }

        public bool DrawEnabled = true;

        /// <summary>
        /// Pickup created at the given position
        /// </summary>
        /// <param name="position">Position initial</param>
        public Pickup(Vector2 position, Sprite sprite,
            string animation)
            : base(position, sprite, animation)
        {
            // Zero offsets put the box's top-left corner at Position, unlike the centred enemy
            // box.
            BoundingRectangle.X = 0;
            BoundingRectangle.Y = 0;
            BoundingRectangle.Width = 32;
            BoundingRectangle.Height = 32;
            Enabled = true;
            Mass = 1.0f;
            

            physicsTypes.Add(
                PhysicsTypes.PT_FLOATING);
            collisionTypes.Add(
                CollisionTypes.CT_ENEMY);
            collisionTypes.Add(
                CollisionTypes.CT_OBJECT);
            collisionTypes.Add(
                CollisionTypes.CT_PLAYER);
            collisionTypes.Add(
                CollisionTypes.CT_WORLD);

            TransformedBoundingRectangle =
                    this.CalculateTransformedBoundingRectangle(Position);
        }

        /// <summary>
        /// Registers the object with the correct ObjectManager and 
        /// DrawManager/UpdateManger
        /// </summary>
        /// <param name="objectmanager">ObjectManager to register with</param>
        public override void Register(ObjectManager objectmanager)
        {
            // Subscribes to the basic draw manager before the base registration; UpdateNode then
            // runs once the object is registered.
            DeRail_2D.Components.GameStates.GameState.Current.
                GetDrawManager("BasicDrawManager").Subscribe(this);
            base.Register(objectmanager);
            UpdateNode();
        }

        /// <summary>
        /// Called when picked up
        /// </summary>
        virtual public void OnPickup()
        {
            PlayerObject.StartPickupAnimation();
        }

        public override void OnCollide(DeRailObject obj, Vector2 me_v1,
            Vector2 me_v2, Vector2 other_v1, Vector2 other_v2)
        {
            // Once the pickup is taken, this returns before base.OnCollide, so later contacts have
            // no effect until Reset.
            if (!Enabled)
            {
                return;
            }
            if (obj is PlayerObject)
            {
                Enabled = false;
                DrawEnabled = false;
                this.OnPickup();
            }
            base.OnCollide(obj, me_v1, me_v2, other_v1, other_v2);
        }

        public override void Draw(GameTime gameTime)
        {
            // A taken pickup stays registered and only skips drawing.
            if (DrawEnabled)
            {
                base.Draw(gameTime);
            }
        }

        public override void Reset()
        {
            base.Reset();
            Enabled = true;
            DrawEnabled = true;
        }
    }
}
