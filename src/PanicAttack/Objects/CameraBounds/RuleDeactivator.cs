/*
 * Turns off a CameraRule when the player touches a 32 by 32 box at its position. While the rule is
 * active, the box also takes part in collision response through the base Collide. Once the player
 * has made the rule inactive, OnCollide and Collide both stop acting. Without a rule it never
 * registers, so it neither updates nor collides.
 */
using System;
using DeRail_2D.Components.Objects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DeRail_2D.DrawManagers;
using DeRail_2D.Components.Sound;
using DeRail_2D.Components.Physics;
using DeRail_2D.Components.GameStates;
using JumpnBounce.Objects;
using JumpnBounce.Camera;

namespace PanicAttack.Objects.CameraBounds
{
    public class RuleDeactivator : DeRailObject
    {
        public CameraRule Rule;

        int numupdates = 0;

        public RuleDeactivator(Vector2 position, CameraRule rule)
        {
            Rule = rule;
            Position = position;

            OriginalPosition = Position;
            BoundingRectangle.X = 0;
            BoundingRectangle.Y = 0;
            BoundingRectangle.Width = 32;
            BoundingRectangle.Height = 32;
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
            // With no rule, the object joins neither the update manager nor the object manager.
            if (Rule == null)
            {
                return;
            }
            GameState.Current.GetUpdateManager(
                "BasicUpdateManager").Subscribe(this);

            base.Register(objectmanager);

            //update nodes
            UpdateNode();
        }

        public override void UpdateLogic(GameTime gameTime)
        {
            if (Rule == null)
            {
                return;
            }
        }

        public override void OnCollide(DeRailObject obj, Vector2 me_v1,
            Vector2 me_v2, Vector2 other_v1, Vector2 other_v2)
        {
            if (Rule == null)
            {
                return;
            }

            // Returns before base.OnCollide once the rule is inactive, so only the first player
            // contact has any effect.
            if (!Rule.Active)
            {
                return;
            }

            // Contacts from anything other than the player pass on to base.OnCollide without
            // changing the rule.
            if (obj is PlayerObject)
            {
                Rule.Active = false;
            }

            base.OnCollide(obj, me_v1, me_v2, other_v1, other_v2);
        }

        public override void Collide(
            DeRailObject obj, ref Vector2 newPos,
            ref Vector2 newVelocity, Rectangle currBounds,
            ref Rectangle newBounds, Rectangle objBounds)
        {
            // The box responds to collisions through base.Collide only while the rule is active.
            if (Rule.Active)
            {

                base.Collide(obj, ref newPos, ref newVelocity, currBounds,
                    ref newBounds, objBounds);
            }
        }

        public override void Reset()
        {
            // Restores only the object's own state; the rule's Active flag is left as it is.
            base.Reset();

            numupdates = 0;
        }
    }
}
