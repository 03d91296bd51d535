/*
 * A fixed enemy block placed with an explicit bounding rectangle and tagged with six collision
 * types. Register subscribes it to the basic draw manager but, unlike FlamethrowerFlame, not to
 * the update manager. It then registers with the base class and calls UpdateNode after that.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Sprites;
using JumpnBounce.Statics;
using JumpnBounce.ParticleSystems;
using JumpnBounce.Objects.Pickups;
using JumpnBounce;

using DeRail_2D;
using DeRail_2D.Components.Physics;
using DeRail_2D.Components.Objects;
using DeRail_2D.Components.GameStates;
using DeRail_2D.Components.Objects.Particles;
using DeRail_2D.Components.Sound;
using DeRail_2D.Lib.XACT3;
#endregion

namespace PanicAttack.Objects.Enemies
{
    public class Flamethrower : AnimatedObject
    {
        #region Constructors
        public Flamethrower(Vector2 position, Sprite sprite,Rectangle bounds)
            : base(position, sprite, "Idle")
        {
            physicsTypes.Add(PhysicsTypes.FIXED);
            collisionTypes.Add(CollisionTypes.ENEMY);
            collisionTypes.Add(CollisionTypes.KILLER_SURFACE);
            collisionTypes.Add(CollisionTypes.MAGNET_SURFACE);
            collisionTypes.Add(CollisionTypes.NONE);
            collisionTypes.Add(CollisionTypes.PLAYER);

            // The transformed rectangle is derived from BoundingRectangle and Position, so the
            // bounds must be assigned first.
            BoundingRectangle = bounds;
            TransformedBoundingRectangle = CalculateTransformedBoundingRectangle(Position);
        }
        #endregion

        #region Methods
        public override void Register(ObjectManager objectmanager)
        {
            GameState.Current.GetDrawManager("BasicDrawManager").Subscribe(this);
            base.Register(objectmanager);
            // Runs only after base.Register has finished, so the object is already registered with
            // the manager when its node is updated.
            UpdateNode();
        }
        #endregion
    }
}
