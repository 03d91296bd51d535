/*
 * Invisible 32 by 32 trigger that switches its camera rule on the first time the player touches
 * it. Until then it is a static body that enemies, pickups, the player and the world collide with.
 * Once the rule is active, Collide no longer passes collisions to the base class, and OnCollide
 * returns early.
 */
#region Using Statements
using System;
using DeRail_2D.Components.Objects;
using DeRail_2D.Components.GameStates;
using Microsoft.Xna.Framework;
using JumpnBounce.Camera;

#endregion
namespace PanicAttack.Objects.CameraBounds
{
    public class RuleActivator : DeRailObject
    {
        int numupdates = 0;
        public CameraRule Rule;

        public RuleActivator(Vector2 position, CameraRule rule)
        {
            Rule = rule;
            Position = position;
            OriginalPosition = Position;

            // The bounds start at the object's origin and are turned into world bounds from
            // Position by CalculateTransformedBoundingRectangle below.
            BoundingRectangle.X = 0;
            BoundingRectangle.Y = 0;
            BoundingRectangle.Width = 32;
            BoundingRectangle.Height = 32;

            Mass = 1f;

            physicsTypes.Add(DeRail_2D.Components.Physics.PhysicsTypes.PT_STATIC);
            collisionTypes.Add(DeRail_2D.Components.Physics.CollisionTypes.CT_ENEMIES);
            collisionTypes.Add(DeRail_2D.Components.Physics.CollisionTypes.CT_PICKUPS);
            collisionTypes.Add(DeRail_2D.Components.Physics.CollisionTypes.CT_PLAYER);
            collisionTypes.Add(DeRail_2D.Components.Physics.CollisionTypes.CT_WORLD);

            TransformedBoundingRectangle = CalculateTransformedBoundingRectangle(Position);
        }

        public override void Register(ObjectManager objectmanager)
        {
            // Without a rule, it skips both the update subscription and registration with the
            // object manager.
            if (Rule == null)
                return;
            GameState.Current.GetUpdateManager("BasicUpdateManager").Subscribe(this);
            base.Register(objectmanager);      
            this.UpdateNode();
        }

        public override void UpdateLogic(GameTime gameTime)
        {
            if (Rule == null)
                return;
        }

        public override void OnCollide(DeRailObject obj, Vector2 me_v1, Vector2 me_v2, Vector2 other_v1, Vector2 other_v2)
        {
            if (Rule == null)
                return;
            // Once the rule is active, nothing further happens here, including the base collision
            // handling.
            if (Rule.Active)
                return;

            // Only the player switches the rule on; any other collider just gets the base
            // handling.
            if (obj is JumpnBounce.Objects.PlayerObject)
            {
                Rule.Active = true;
            }
            base.OnCollide(obj, me_v1, me_v2, other_v1, other_v2);
        }

        public override void Collide(DeRailObject obj, ref Vector2 newPos, ref Vector2 newVelocity, Rectangle currBounds, ref Rectangle newBounds, Rectangle objBounds)
        {
            // Once the rule is active, the base collision response no longer applies to this
            // object.
            if(!Rule.Active)
                base.Collide(obj, ref newPos, ref newVelocity, currBounds, ref newBounds, objBounds);
        }

        public override void Reset()
        {
            base.Reset();
            numupdates = 0;
        }
    }
}
