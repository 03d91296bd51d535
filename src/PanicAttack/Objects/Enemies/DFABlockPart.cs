/*
 * Holds two static colliders used with DFABlock. DFABlockPart is the solid upper piece that a
 * block creates for itself; it is flagged through IMakeEnemyTurn and starts enabled.
 * DFABlockStopper is a static box that collides on all four sides and with the world.
 * DFABlock.Collide accepts it through IStopDFABlock, so a falling block can be halted on it.
 */
using System;
using DeRail_2D.Components.Objects;
using JumpnBounce.Interfaces;
using PanicAttack.Interfaces;
using Microsoft.Xna.Framework;

namespace PanicAttack.Objects.Enemies
{
    //объект часть блока
    public class DFABlockPart : DeRailObject, IMakeEnemyTurn
    {
        public bool Enabled { get; set; }

        public DFABlockPart()
        {
            Enabled = true;
        }
    }

    public class DFABlockStopper : DeRailObject, IStopDFABlock
    {
        public bool Enabled { get; set; }

        /// <summary>
        /// The caller supplies both the position and the bounds, so a stopper can be any size.
        /// </summary>
        public DFABlockStopper(Vector2 position, Rectangle bounds)
        {
            Position = position;
            BoundingRectangle = bounds;

            physicsTypes.Add(DeRail_2D.Components.Physics.PhysicsTypes.PH_STATIC);
            collisionTypes.Add(DeRail_2D.Components.Physics.StaticCollisionTypes.CT_DOWN);
            collisionTypes.Add(DeRail_2D.Components.Physics.StaticCollisionTypes.CT_LEFT);
            collisionTypes.Add(DeRail_2D.Components.Physics.StaticCollisionTypes.CT_RIGHT);
            collisionTypes.Add(DeRail_2D.Components.Physics.StaticCollisionTypes.CT_UP);
            collisionTypes.Add(DeRail_2D.Components.Physics.StaticCollisionTypes.CT_WORLD);
        }

        public override void Register(DeRail_2D.Components.Objects.ObjectManager objectmanager)
        {
            // The stopper subscribes to the basic update manager before base registration, then
            // refreshes its node and turns Enabled on.
            DeRail_2D.Components.GameStates.GameState.Current.GetUpdateManager("BasicUpdateManager").Subscribe(this);
            base.Register(objectmanager);
            UpdateNode();
            Enabled = true;
        }

        /// <summary>
        /// Left empty so the stopper does nothing itself on contact; the halt comes from the
        /// block's own collision response.
        /// </summary>
        public override void OnCollide(DeRail_2D.Components.Objects.DeRailObject obj, Vector2 me_v1, Vector2 me_v2, Vector2 other_v1, Vector2 other_v2)
        {
           
        }
    }

}
