/*
 * A fixed 32 by 32 block that breaks when a smashing player lands on it or when an
 * IBreakBreakables object hits it. Break disables it, hides it, empties its collision types and
 * bursts particles, but leaves it subscribed for update. The next Update then takes it out of its
 * node and out of its draw manager. Reset puts it back into both and restores the collision types
 * from the constructor.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DeRail_2D.Components.Objects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using DeRail_2D.Components;
using DeRail_2D;
using DeRail_2D.Components.GameStates;
using DeRail_2D.DeRailCore.Statics;
using DeRail_2D.Components.Physics;
using DeRail_2D.Components.Sound;
using DeRail_2D.Components.Collisions;
using DeRail_2D.Components.AI.PathingAlgorithms;
using DeRail_2D.Components.Utility;
using Sprites;
using JumpnBounce.Interfaces;
using JumpnBounce.Statics;
using Tilesets;
using JumpnBounce.ParticleSystems;
using PanicAttack.Objects;

namespace JumpnBounce.Objects
{
    public class BreakableBlock : AnimatedObject, IMakeEnemyTurn
    {
        public bool Enabled { get; set; }

        /// <summary>
        /// Drawing is switched separately from Enabled, so Break can hide the block at once while
        /// Update still runs its removal step.
        /// </summary>
        public bool DrawEnabled = true;

		public BreakableBlock(Vector2 position, Sprite sprite)
            : base(position, sprite, "Idle")
		{
            Enabled = true;
            BoundingRectangle.X = 0;
            BoundingRectangle.Y = 0;
            BoundingRectangle.Width = 32;
            BoundingRectangle.Height = 32;
            Mass = 1.0f;

            seed = 0;
            // The block never moves, so its transformed bounds are computed once at the end of the
            // constructor and are not recomputed in Update.
            physicsTypes.Add(PhysicsTypes.PT_IMMOBILE);
            collisionTypes.Add(CollisionTypes.CT_PLAYER);
            collisionTypes.Add(CollisionTypes.CT_LIGHTNING);
            collisionTypes.Add(CollisionTypes.CT_BOMB);
            collisionTypes.Add(CollisionTypes.CT_BALLENEMY);
            collisionTypes.Add(StaticCollisionTypes.CT_WORLD);

            TransformedBoundingRectangle = this.CalculateTransformedBoundingRectangle(Position);
		}

        public override void Update(GameTime gameTime)
        {
            if (Enabled)
            {
                // Collisions are checked only while the position is strictly inside the viewport
                // rectangle; a block off screen, or exactly on its edge, is skipped.
                if (Position.X > DeRailGame.Instance.ViewPort.Position.X && Position.Y > DeRailGame.Instance.ViewPort.Position.Y &&
                    Position.X < DeRailGame.Instance.ViewPort.Position.X + DeRailGame.Instance.ViewPort.ScreenWidth &&
                    Position.Y < DeRailGame.Instance.ViewPort.Position.Y + DeRailGame.Instance.ViewPort.ScreenHeight)
                {
                    ObjectManager.CollisionCheck(this, ref Position, ref Velocity);
                }
            }
            else
            {
                // Clearing Node makes this removal run only once after a break; later updates find
                // Node null and do nothing.
                if (Node != null)
                {
                    Node.RemoveObject(this);
                    if (DrawManager != null)
                        DrawManager.Unsubscribe(this);
                    Node = null;
                }
            }
        }

        public override void Register(ObjectManager objectmanager)
        {
            GameState.Current.GetDrawManager("SpriteDrawManager").Subscribe(this);
            GameState.Current.GetUpdateManager("BasicUpdateManager").Subscribe(this);
            base.Register(objectmanager);
            UpdateNode();
        }

        #region Collision

        public override void OnCollide(DeRailObject obj, Vector2 me_v1, Vector2 me_v2,
                                                                Vector2 other_v1, Vector2 other_v2)
        {
            if (!Enabled)
                return;
            if (obj is PlayerObject)
            {
                if (((PlayerObject)obj).Smashing || ((PlayerObject)obj).UpSmashing)
                {
                    // A smashing player breaks the block only when the player's first vector has a
                    // vertical part and its second has none.
                    if (other_v1.Y != 0 && other_v2.Y == 0)
                    {
                        SoundManager.PlayCue("Break_2", this);
                        ((PlayerObject)obj).Smashing = false;
                        Break();
                    }
                }
            }
            // Enabled is tested again because a player smash above may already have called Break,
            // and this stops a second sound and burst in the same collision.
            if (Enabled && obj is IBreakBreakables)
            {
                SoundManager.PlayCue("Break_1", this);
                Break();
            }

            base.OnCollide(obj, me_v1, me_v2, other_v1, other_v2);
        }

        /// <summary>
        /// Break does not unsubscribe anything itself; it relies on the next Update seeing Enabled
        /// false to remove the block from its node and draw manager.
        /// </summary>
        public void Break()
        {
            Enabled = false;
            DrawEnabled = false;
            collisionTypes.Clear();

            // The burst comes from the particle system registered under this block's sprite SID.
            BreakablePS.GetSystem(Sprite.SID).Burst(Position);
        }

        public override void Draw(GameTime gameTime)
        {
            if (DrawEnabled)
                base.Draw(gameTime);
        }

        public override void Reset()
        {
            base.Reset();
            Enabled = true;
            DrawEnabled = true;
            // Update took the broken block out of its node and drawing, so it must go back into
            // both here.
            GameState.Current.GetDrawManager("SpriteDrawManager").Subscribe(this);
            UpdateNode();
            // The list is cleared before refilling so it matches the constructor exactly, without
            // duplicates, whether or not Break emptied it.
            collisionTypes.Clear();
            collisionTypes.Add(CollisionTypes.CT_PLAYER);
            collisionTypes.Add(CollisionTypes.CT_LIGHTNING);
            collisionTypes.Add(CollisionTypes.CT_BOMB);
            collisionTypes.Add(CollisionTypes.CT_BALLENEMY);
            collisionTypes.Add(StaticCollisionTypes.CT_WORLD);
        }

        #endregion
    }
}
