/*
 * A gravity-driven enemy that rolls left or right at EnemyRollingSpeed, simulating only while near
 * the screen. Each update applies any queued turn, sets horizontal speed and integrates velocity
 * and position, then lets the object manager resolve collisions. A collision that leaves zero X in
 * me_v2 queues a turn, and collisions with other rolling enemies and DFABlockPart objects are not
 * resolved.
 */
using System;
using System.Linq;
using DeRail_2D;
using DeRail_2D.Components;
using DeRail_2D.Components.GameStates;
using DeRail_2D.Components.Objects;
using DeRail_2D.Components.Physics;
using JumpnBounce.Objects.Enemies;
using JumpnBounce.Statics;
using Microsoft.Xna.Framework;
using Sprites;

namespace PanicAttack.Objects.Enemies
{
    public class RollingEnemy : Enemy
    {
        /// <summary>
        /// Set during collision handling and consumed at the start of the next update.
        /// </summary>
        private bool ChangeDir = false;
        private bool DirectionRight = true;
        public bool onGroundLast = false;

        public RollingEnemy(Vector2 position, Sprite sprite, Rectangle bounds)
            : base(position, sprite, "Idle")
        {
            BoundingRectangle = bounds;
            // Physics types from the base are replaced so this enemy moves dynamically under
            // gravity.
            physicsTypes.Clear();
            physicsTypes.Add(PhysicsTypes.DYNAMIC);
            physicsTypes.Add(PhysicsTypes.GRAVITY);
            Mass = 1f;

            BoundingSphere = new BoundingSphere(Vector3.Zero, 15f);
        }

        public override void Register(ObjectManager objectmanager)
        {
            GameState.Current.GetDrawManager("BasicDrawManager").Subscribe(this);
            base.Register(objectmanager);
        }

        public override void UpdateLogic(GameTime gameTime)
        {
            // The view is enlarged by 200 pixels on every side in world space. With View at 0,0
            // sized 1280 by 720 and the viewport at X 1000, it covers X 800 to 2480.
            Rectangle viewrect = ViewPort.View;
            viewrect.X += (int)ViewPort.Position.X - 200;
            viewrect.Y += (int)ViewPort.Position.Y - 200;
            viewrect.Width += 400;
            viewrect.Height += 400;

            if (viewrect.Contains((int)Position.X, (int)Position.Y))
            {
                float ElapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (ChangeDir)
                {
                    DirectionRight = !DirectionRight;
                    ChangeDir = false;
                }

                if (DirectionRight)
                    Velocity.X = GlobalSettings.Instance.EnemyRollingSpeed;
                else
                    Velocity.X = -GlobalSettings.Instance.EnemyRollingSpeed;

                #region Physics

                // Remembers the grounded state from before this frame changes it.
                onGroundLast = onGround;

                //Add other explicit forces to your forces vector (forces that are not subject to the 
                //normal trimming)
                Vector2 forces = Vector2.Zero;

                //Applies the forces to this
                ApplyPhysics(ref forces);
                Velocity = Physics.CalcVelocity(Velocity, Physics.CalcAcceleration(forces, Mass) * ElapsedTime);
                Position += Velocity * ElapsedTime;

                ObjectManager.CollisionCheck(this, ref Position, ref Velocity);
                // Any vertical speed left after collision resolution counts as airborne.
                if (Velocity.Y != 0)
                    onGround = false;

                #endregion
                UpdateNode();
            }
        }

        public override void Collide(DeRailObject obj, ref Vector2 newPos, ref Vector2 newVelocity, Rectangle currBounds, ref Rectangle newBounds, Rectangle objBounds)
        {
            if(!(obj is RollingEnemy)&&!(obj is DFABlockPart))
            base.Collide(obj, ref newPos, ref newVelocity, currBounds, ref newBounds, objBounds);
        }

        public override void OnCollide(DeRailObject obj, Vector2 me_v1, Vector2 me_v2, Vector2 other_v1, Vector2 other_v2)
        {
            // Queues a turn for the next update rather than flipping direction during collision
            // handling.
            if (me_v2.X == 0)
                ChangeDir = true;
            base.OnCollide(obj, me_v1, me_v2, other_v1, other_v2);
        }

        public override void Reset()
        {
            base.Reset();
            // Restores the initial right-facing direction, with no turn pending.
            DirectionRight = true;
            ChangeDir = false;
        }
    }
}
