/*
 * A block that stays still until a player touches it in a particular direction, then falls at
 * FallingBlockSpeed. Once it leaves an area around the screen, it switches itself off and stops
 * drawing and colliding. Reset puts it back at rest, subscribes it to drawing again if needed and
 * restores its collision types.
 */
using System;
using System.Linq;
using DeRail_2D;
using DeRail_2D.Components;
using DeRail_2D.Components.Objects;
using DeRail_2D.Components.Physics;
using JumpnBounce.Interfaces;
using JumpnBounce.Objects;
using JumpnBounce.Statics;
using Microsoft.Xna.Framework;
using Sprites;
using DeRail_2D.Components.GameStates;

namespace PanicAttack.Objects.Special
{
    public class FallingBlock : AnimatedObject, IMakeEnemyTurn
    {
        public bool Falling = false;
        /// <summary>
        /// Counts down by elapsed seconds while falling; Reset restores 20, and a trigger sets it
        /// to FallingBlockDelay.
        /// </summary>
        public float Delay = 20f;

        public bool Enabled { get; set; }

        public FallingBlock(Vector2 position, Sprite sprite, Rectangle bounds)
            : base(position, sprite, "Idle")
        {
            seed = 0;

            BoundingRectangle = bounds;
            TransformedBoundingRectangle = CalculateTransformedBoundingRectangle(Position);

            collisionTypes.Add(CollisionTypes.CT_PLAYER);
            collisionTypes.Add(CollisionTypes.CT_WORLD);
            physicsTypes.Add(PhysicsTypes.STATIC);

            Enabled = true;
        }

        public override void Register(ObjectManager objectmanager)
        {
            GameState.Current.GetDrawManager("BasicDrawManager").Subscribe(this);
            GameState.Current.GetUpdateManager("BasicUpdateManager").Subscribe(this);
            base.Register(objectmanager);
            UpdateNode();
        }

        public override void UpdateLogic(GameTime gameTime)
        {
            if (!Enabled)
                return;

            if (Falling)
            {
                DeRailViewPort vport = DeRailGame.Instance.ViewPort;
                // The area reaches 200 pixels past the left and right sides but starts at the view
                // top and extends 400 pixels below, so a block above the screen counts as outside.
                Rectangle viewrect = new Rectangle(
                    (int)vport.Position.X + vport.View.X - 200,
                    (int)vport.Position.Y + vport.View.Y,
                    vport.View.Width + 400,
                    vport.View.Height + 400);
                if (!viewrect.Intersects(TransformedBoundingRectangle) && !viewrect.Contains(TransformedBoundingRectangle))
                {
                    Enabled = false;
                    // Unsubscribing from drawing and clearing collision types leaves the block
                    // invisible and non-colliding until Reset.
                    DrawManager.Unsubscribe(this);
                    collisionTypes.Clear();
                }
            }

            float elap = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Position advances by velocity on every enabled update; Reset zeroes velocity, and
            // the trigger sets the fall speed.
            Vector2 newPos = Position + Velocity * elap;

            if (Falling && Delay > 0f)
                Delay -= elap;

            Position = newPos;

            // The node is refreshed only while falling.
            if (Falling)
                UpdateNode();
        }

        public override void OnCollide(DeRailObject obj, Vector2 me_v1, Vector2 me_v2, Vector2 other_v1, Vector2 other_v2)
        {
            // A fall starts only on player contact where other_v2 minus other_v1 has a negative Y,
            // and never while the block is already falling.
            if (!Falling && obj is PlayerObject && (other_v2 - other_v1).Y < 0f)
            {
                Falling = true;
                Velocity.Y = GlobalSettings.Instance.FallingBlockSpeed;
                Delay = GlobalSettings.Instance.FallingBlockDelay;
            }
            base.OnCollide(obj, me_v1, me_v2, other_v1, other_v2);
        }

        public override void Reset()
        {
            base.Reset();
            // Subscribes to drawing again when no draw manager is set.
            if (DrawManager == null)
                GameState.Current.GetDrawManager("BasicDrawManager").Subscribe(this);
            Enabled = true;
            Falling = false;
            Delay = 20f;
            Velocity = Vector2.Zero;
            collisionTypes.Clear();
            collisionTypes.Add(CollisionTypes.CT_PLAYER);
            collisionTypes.Add(CollisionTypes.CT_WORLD);
            TransformedBoundingRectangle = CalculateTransformedBoundingRectangle(Position);
            UpdateNode();
        }
    }
}
