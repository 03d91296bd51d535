/*
 * Moves enemies and resolves their collisions, and provides a motionless enemy that acts as a turn
 * marker. An Enemy is a floating object with a 16 by 16 box that collides with enemies, objects,
 * players and world. Once registered, each Update runs StartUpdate, UpdateLogic and EndUpdate in
 * that order. UpdateLogic steps the position by velocity only while the enemy is near the view,
 * lets the object manager's collision check correct the step, then commits it. In Collide, objects
 * for which ShouldTurn holds, and horizontal enemies, briefly become solid so the base response
 * stops the enemy as at a wall.
 */
using System;
using System.Linq;
using Sprites;
using DeRail_2D.Components.Objects;
using Microsoft.Xna.Framework;
using DeRail_2D.Components.Physics;
using JumpnBounce.Statics;
using JumpnBounce.Interfaces;
using DeRail_2D.Components.GameStates;

namespace JumpnBounce.Objects.Enemies
{
    public class Enemy : AnimatedObject 
    {
        /// <summary>
        /// Reset sets this back to true; subclasses such as Bullet clear it and read it.
        /// </summary>
        public bool Active = true;

        public Enemy(Vector2 position, 
            Sprite sprite, string animation)
            : base(position, sprite, animation)
        {
            // Offsets of minus 8 with size 16 centre the box on Position, so an enemy at (100, 50)
            // covers 92..108 by 42..58.
            BoundingRectangle.X = -8;
            BoundingRectangle.Y = -8;
            BoundingRectangle.Width = 16;
            BoundingRectangle.Height = 16;

            TransformedBoundingRectangle =
                this.CalculateTransformedBoundingRectangle(Position);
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

        }

        /// <summary>
        /// Registers the object with the correct ObjectManager and 
        /// DrawManager/UpdateManger
        /// </summary>
        /// <param name="objectmanager">ObjectManager to register with</param>
        public override void Register(ObjectManager objectmanager)
        {
            // Subscribes to the basic update manager so Update runs each frame; InvisibleEnemy
            // inherits this, while the moving subclasses add a draw subscription after it.
            GameState.Current.GetUpdateManager(
                "BasicUpdateManager").Subscribe(this);

            base.Register(objectmanager);

            UpdateNode();
        }

        public override void UpdateLogic(GameTime gameTime)
        {
            float deltaT =
                (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Works on copies because CollisionCheck takes both by reference and may rewrite them;
            // they are written back only after the check.
            Vector2 tempPos = Position;
            Vector2 tempVel = Velocity;

            // Builds the view shifted by the viewport position and widened by 200 px on each side.
            // With View (0, 0, 800, 600) and ViewPort.Position (1000, 0) this gives (800, -200,
            // 1200, 1000), so an enemy at x 1900 moves, while one at x 2100 keeps its position and
            // velocity unchanged.
            Rectangle rect = ViewPort.View;
            rect.X += (int)ViewPort.Position.X - 200;
            rect.Y += (int)ViewPort.Position.Y - 200;
            rect.Width += 400;
            rect.Height += 400;

            if (rect.Contains(
                (int)Position.X, (int)Position.Y))
            {

                tempPos += (tempVel * deltaT);

                ObjectManager.CollisionCheck(this, ref tempPos, ref tempVel);

                // This method only ever clears onGround: any vertical speed left after the
                // collision check means the enemy is not resting.
                if (tempVel.Y != 0)
                {
                    this.onGround = false;
                }

                Position = tempPos;
                Velocity = tempVel;
                UpdateNode();
            }
        }

        public override void Update(GameTime gameTime)
        {
            StartUpdate();
            UpdateLogic(gameTime);
            EndUpdate();
        }


        /// <summary>
        /// Decides which collided objects Collide turns into temporary walls; the default accepts
        /// only an enabled IMakeEnemyTurn.
        /// </summary>
        virtual protected bool ShouldTurn(object obj)
        {
            return obj is IMakeEnemyTurn &&
                ((IMakeEnemyTurn)obj).Enabled;
        }

        /// <summary>
        /// Handles collision with another object. Enabled turn markers
        /// are treated as world geometry for the duration of the check.
        /// </summary>
        /// <param name="obj">Object collided with</param>
        /// <param name="newPos">New position. Value will get
        /// changed if collision is detected.</param>
        public override void Collide(
            DeRailObject obj, ref Vector2 newPos,
            ref Vector2 newVelocity, Rectangle currBounds,
            ref Rectangle newBounds, Rectangle objBounds)
        {
            // A turn marker or a horizontal enemy is made solid only for this one collision so the
            // enemy is pushed back as from a wall; objects that already carry CT_WORLD are left
            // alone so their type is not removed afterwards.
            bool turn = false;
            // ShouldTurn is called on this moving enemy, so its own override decides; a disabled
            // marker is passed through.
            if ((ShouldTurn(obj) || obj is HorizontalEnemy) &&
                !obj.ContainsCollisionType(StaticCollisionTypes.CT_WORLD))
            {
                turn = true;
                obj.collisionTypes.Add(StaticCollisionTypes.CT_WORLD);
            }

            base.Collide(obj, ref newPos, ref newVelocity, currBounds,
                ref newBounds, objBounds);

            if (turn)
            {
                obj.RemoveCollisionType(StaticCollisionTypes.CT_WORLD);
            }
        }

        public override void Reset()
        {
            base.Reset();
            Active = true;
        }
    }

    /// <summary>
    /// An enemy that is itself an IMakeEnemyTurn marker and never moves, because its UpdateLogic is
    /// empty.
    /// </summary>
    public class InvisibleEnemy : Enemy, IMakeEnemyTurn
    {
        public bool Enabled
        {
            get;
            set;
        }

        public InvisibleEnemy(Vector2 position)
            : base(position, null, "")
        {
            Enabled = true;
            // A negative stored width counts as unset: the first marker stores its inherited 16 by
            // 16 box, and every later marker copies the stored box.
            if (GlobalSettings.Instance.InvisibleBounds.Width < 0)
            {
                GlobalSettings.Instance.InvisibleBounds = BoundingRectangle;
            }
            else
            {
                BoundingRectangle = GlobalSettings.Instance.InvisibleBounds;
            }
            TransformedBoundingRectangle =
                    this.CalculateTransformedBoundingRectangle(Position);
        }

        public override void UpdateLogic(GameTime gameTime)
        {
        }

        /// <summary>
        /// Markers do not treat other markers as turn points, so overlapping InvisibleEnemy objects
        /// are not made solid against each other.
        /// </summary>
        protected override bool ShouldTurn(object obj)
        {
            return !(obj is InvisibleEnemy) && base.ShouldTurn(obj);
        }

        public override void Reset()
        {
            base.Reset();
            Enabled = true;
        }
    }
}
