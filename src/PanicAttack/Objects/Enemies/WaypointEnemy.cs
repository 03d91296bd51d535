/*
 * Moves enemies along a closed loop of waypoints and lays track sprites between them.
 * SetUpEnemyWaypoints links each waypoint to the next, and the last one back to the first, storing
 * a unit direction in DirToNext and registering track pieces from each waypoint toward the next.
 * The enemy moves by its velocity each update; when a collision check finds it overlapping a
 * waypoint other than the last one it used and close to its centre, it snaps to the centre and
 * takes that waypoint's direction at the configured speed.
 */
using System;
using System.Collections.Generic;
using JumpnBounce.Objects.Enemies;
using Microsoft.Xna.Framework;
using DeRail_2D.Components.Objects;
using DeRail_2D.Components.GameStates;
using Microsoft.Xna.Framework.Graphics;
using Sprites;
using JumpnBounce.Objects;
using DeRail_2D;
using JumpnBounce.Statics;

namespace PanicAttack.Objects.Enemies
{
    public class WaypointEnemy : Enemy
    {
        public EnemyWaypoint LastWaypoint = null;
        /// <summary>
        /// Static, so every enemy uses one value, refreshed from the settings by each constructor.
        /// </summary>
        public static float WaypointTriggerDistance = 1.0f;

        public WaypointEnemy(Vector2 position, Sprite sprite, Rectangle bounds)
            : base(position, sprite, "Idle")
        {
            BoundingRectangle = bounds;
            // Cleared collision types, since this enemy reacts through its Collide override.
            collisionTypes.Clear();
            WaypointTriggerDistance = GlobalSettings.Instance.WaypointEnemyTriggerDistance;
        }

        public override void Register(ObjectManager objectmanager)
        {
            GameState.Current.GetDrawManager("BasicDrawManager").Subscribe(this);
            base.Register(objectmanager);
        }

        public override void UpdateLogic(GameTime gameTime)
        {
            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            
            Vector2 newVelocity = this.Velocity;
            // The position is advanced by velocity times elapsed seconds, and the collision check
            // may then rewrite both the position and the velocity.
            Vector2 newPos = Position + Velocity * elapsedTime;
            ObjectManager.CollisionCheck(this, ref newPos, ref newVelocity);

            Position = newPos;
            Velocity = newVelocity;
        }

        public override void Collide(DeRailObject obj, ref Vector2 newPos, ref Vector2 newVelocity, Rectangle currBounds, ref Rectangle newBounds, Rectangle objBounds)
        {
            if (obj is EnemyWaypoint && objBounds.Intersects(newBounds))
            {
                // Skipping the last waypoint stops the enemy from snapping back to a waypoint it
                // is still overlapping as it leaves.
                if (LastWaypoint == null || !LastWaypoint.Equals(obj))
                {
                    if (Vector2.Distance(newPos, new Vector2(objBounds.Center.X, objBounds.Center.Y)) < WaypointTriggerDistance)
                    {
                        newPos = new Vector2(objBounds.Center.X, objBounds.Center.Y);
                        // For example, a DirToNext of (1, 0) and a speed of 100 gives a velocity
                        // of (100, 0).
                        newVelocity = ((EnemyWaypoint)obj).DirToNext * GlobalSettings.Instance.WaypointEnemySpeed;
                        LastWaypoint = ((EnemyWaypoint)obj);
                        
                    }
                }
            }
            base.Collide(obj, ref newPos, ref newVelocity, currBounds, ref newBounds, objBounds);
        }

        public override void Reset()
        {
            base.Reset();
            LastWaypoint = null;
            // With zero velocity the enemy stays put until a collision check finds it within
            // trigger distance of a waypoint centre.
            this.Velocity = Vector2.Zero;
        }
    }

    public class EnemyWaypoint : AnimatedObject
    {
        public Vector2 DirToNext = Vector2.Zero;

        public EnemyWaypoint(Vector2 position, Sprite sprite, Rectangle bounds)
            : base(position, sprite, "Idle")
        {
            BoundingRectangle = bounds;
            TransformedBoundingRectangle = this.CalculateTransformedBoundingRectangle(Position);
        }

        public override void Register(ObjectManager objectmanager)
        {
            GameState.Current.GetUpdateManager("BasicUpdateManager").Subscribe(this);
            GameState.Current.GetDrawManager("BehindLayer").Subscribe(this);
            base.Register(objectmanager);
            UpdateNode();
        }

        public override void UpdateLogic(GameTime gameTime)
        {
        }

        #region Statics

        /// <summary>
        /// Fewer than two waypoints, or a null list or manager, leaves everything unchanged; with
        /// three waypoints the links are 0 to 1, 1 to 2 and 2 to 0.
        /// </summary>
        public static void SetUpEnemyWaypoints(List<EnemyWaypoint> waypoints, ObjectManager objectManager, bool autoAddWaypoints)
        {
            if (waypoints != null && waypoints.Count >= 2 && objectManager != null)
            {
                for (int i = 0; i < waypoints.Count; i++)
                {
                    if (i == waypoints.Count - 1)
                        connectWaypoints(waypoints[i], waypoints[0], objectManager, autoAddWaypoints);
                    else
                        connectWaypoints(waypoints[i], waypoints[i + 1], objectManager, autoAddWaypoints);
                }
            }
        }

        protected static void connectWaypoints(EnemyWaypoint first, EnemyWaypoint second, ObjectManager objectManager, bool autoAddWaypoints)
        {
            // DirToNext is a unit vector, so the enemy's speed depends only on the speed setting.
            first.DirToNext = Vector2.Normalize(second.Position - first.Position);

            // Each waypoint is the first of exactly one link, so each is registered exactly once
            // when autoAddWaypoints is set.
            if(autoAddWaypoints)
                objectManager.RegisterObject(first);

            Sprite sprite = null;
            // Any X part chooses the X branch, so a diagonal link lays track along X only and
            // ignores the Y difference.
            bool isX = first.DirToNext.X != 0;
            if (isX)
                sprite = DeRail_2D.DeRailGame.Instance.SpriteManager.GetSprite(510);
            else
                sprite = DeRail_2D.DeRailGame.Instance.SpriteManager.GetSprite(511);

            bool negative = isX ? first.DirToNext.X < 0 : first.DirToNext.Y < 0;

            if (isX)
            {
                // Track starts at the first waypoint and steps by sprite width, stopping before
                // the second: from X 0 to 100 with width 32 it places pieces at 0, 32, 64 and 96.
                for (float xPos = first.Position.X; negative ? xPos > second.Position.X : xPos < second.Position.X; xPos += (sprite.SpriteSize.X) * (negative ? -1 : 1))
                    objectManager.RegisterObject(new WaypointTrack(new Vector2(xPos, first.Position.Y + first.BoundingRectangle.Height / 4), sprite));
            }
            else
            {
                for (float yPos = first.Position.Y; negative ? yPos > second.Position.Y : yPos < second.Position.Y; yPos += (sprite.SpriteSize.Y) * (negative ? -1 : 1))
                    objectManager.RegisterObject(new WaypointTrack(new Vector2(first.Position.X + first.BoundingRectangle.Width / 4, yPos), sprite));
            }
        }

        #endregion

        #region Inner Classes

        /// <summary>
        /// A track piece is registered only with the sprite draw manager, so it is drawn but gets
        /// no update subscription here.
        /// </summary>
        public class WaypointTrack : AnimatedObject
        {
            public WaypointTrack(Vector2 position, Sprite sprite)
                : base(position, sprite, "Idle")
            {
            }

            public override void Register(ObjectManager objectmanager)
            {
                GameState.Current.GetDrawManager("SpriteDrawManager").Subscribe(this);
                base.Register(objectmanager);
            }
        }

        #endregion
    }
}
