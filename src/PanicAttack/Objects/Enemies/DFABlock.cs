/*
 * A delayed falling block built from two colliders. The constructor splits the sprite's box: the
 * upper 70% goes to a separate static DFABlockPart that blocks the player, breakables, enemies and
 * the world, and this object keeps the lower 30%. Register subscribes the block to the front draw
 * layer and registers both objects. Once Active is set, UpdateLogic waits out Delay, then moves
 * the block with a checked move and keeps the solid part attached to it. Reset restores the delay,
 * the draw subscription, the flags and the idle animation.
 */
using System;
using Microsoft.Xna.Framework;
using JumpnBounce.Objects.Enemies;
using Sprites;
using DeRail_2D.Components.Objects;
using DeRail_2D.Components.Physics;
using JumpnBounce.Interfaces;
using PanicAttack.Interfaces;
using DeRail_2D.Components.Update;
using JumpnBounce.Objects;
using DeRail_2D.Components.GameStates;

namespace PanicAttack.Objects.Enemies
{
    public class DFABlock : Enemy, IBreakBreakables, IAmSolid
    {
        public float Delay;
        public bool Active;
        public bool Disabled;
        public DFABlockPart SolidPart;

        protected float OriginalDelay;
        protected DeRail_2D.Components.Update.UpdateManager OriginalUpdateManager;

        public DFABlock(Vector2 position, Sprite sprite, float delay)
            : base(position, sprite, "Idle")
        {

            // The hit box is inset by 5% on each side; for a 32 by 32 sprite, X becomes 1 (1.6
            // truncated), Width 28 and Height 32.
            BoundingRectangle.X = (int)(sprite.SpriteSize.X * 0.05f);
            BoundingRectangle.Width = (int)(sprite.SpriteSize.X * 0.9f);
            BoundingRectangle.Height = (int)(sprite.SpriteSize.Y);

            SolidPart = new DFABlockPart();
            SolidPart.Position = Position;
            // The solid part takes the top 70% of the full height, so a height of 32 gives it 22.
            SolidPart.BoundingRectangle = new Rectangle(BoundingRectangle.X, BoundingRectangle.Y, BoundingRectangle.Width, (int)(BoundingRectangle.Height * 0.7f));
            // After that, this object keeps only the bottom strip: 32 * 0.3 truncates to 9, and Y
            // moves down by the solid part's 22.
            BoundingRectangle.Height = (int)(BoundingRectangle.Height * 0.3f);
            BoundingRectangle.Y += SolidPart.BoundingRectangle.Height;

            // World bounds are computed here so the part has correct bounds before it is
            // registered and its node is updated.
            SolidPart.TransformedBoundingRectangle = SolidPart.CalculateTransformedBoundingRectangle(Position);

            SolidPart.collisionTypes.Add(CollisionTypes.CT_PLAYER);
            SolidPart.collisionTypes.Add(CollisionTypes.CT_BREAKABLE);
            SolidPart.collisionTypes.Add(CollisionTypes.CT_ENEMY);
            SolidPart.collisionTypes.Add(StaticCollisionTypes.CT_WORLD);

           
            SolidPart.physicsTypes.Add(PhysicsTypes.PH_STATIC);

            Delay = delay;

            // OriginalDelay lets Reset restore the countdown after it has been used up.
            OriginalDelay = delay;

            SolidPart.OriginalPosition = Position;

            seed = 0;
        }

        public override void Register(ObjectManager objectmanager)
        {
            GameState.Current.GetDrawManager("FrontLayer").Subscribe(this);
            base.Register(objectmanager);

            // Holds on to the update manager that base registration assigned.
            OriginalUpdateManager = UpdateManager;

            SolidPart.Register(objectmanager);
            SolidPart.UpdateNode();
        }

        public override void UpdateLogic(Microsoft.Xna.Framework.GameTime gameTime)
        {
            // A disabled block skips all updating, including the node refresh at the end.
            if (Disabled)
            {
                return;
            }

            if (Active)
            {
                if (Delay <= 0)
                {
                    // Movement and the countdown run only while Active; Delay counts down in
                    // seconds of game time. The move is checked, so Collide can stop the block on
                    // a stopper and break breakables.
                    Vector2 newPos = Position + Velocity * (float)gameTime.ElapsedGameTime.TotalSeconds;
                    ObjectManager.CollisionCheck(this, ref newPos, ref Velocity);
                    Position = newPos;

                    SolidPart.Position = Position;

                    // Y grows downward here. With the player at Y 500, a block at 3600 gives 3100
                    // > 500, so the block shuts off.
                    if (Position.Y - 3000 > PlayerObject.Current.Position.Y)
                    {
                        // This class declares its own Active that hides the base one, so both are
                        // cleared.
                        base.Active = false;
                        this.Active = false;
                        this.Disabled = true;
                        DrawManager.Unsubscribe(this);
                        // Clearing both collision lists stops either part from blocking anything
                        // once the block is gone.
                        this.collisionTypes.Clear();
                        this.SolidPart.collisionTypes.Clear();
                    }
                }
                else
                {
                    // The frame on which Delay reaches zero or below does no move; movement starts
                    // on the next frame.
                    Delay -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                }
            }

            // Bounds and nodes are refreshed only when the base reports a move, which saves work
            // while the block is still.
            if (Moved && Active)
            {
                SolidPart.TransformedBoundingRectangle = SolidPart.CalculateTransformedBoundingRectangle(Position);
                SolidPart.UpdateNode();
                this.UpdateNode();
            }
        }

        public override void Collide(DeRail_2D.Components.Objects.DeRailObject obj, ref Vector2 newPos, ref Vector2 newVelocity, Rectangle currBounds, ref Rectangle newBounds, Rectangle objBounds)
        {
            // Only the player, breakable blocks and stoppers get the base collision response;
            // every other object is ignored.
            if (obj is PlayerObject || obj is BreakableBlock || obj is IStopDFABlock)
            {
                base.Collide(obj, ref newPos, ref newVelocity, currBounds, ref newBounds, objBounds);
            }
        }

        public override void Reset()
        {
            base.Reset();

            Delay = OriginalDelay;

            // The block subscribes only when no draw manager is set, as after it was unsubscribed
            // on falling away.
            if (DrawManager == null)
                GameState.Current.GetDrawManager("FrontLayer").Subscribe(this);

            Active = false;
            Disabled = false;

            SolidPart.Reset();

            // The solid part's world bounds are recomputed from Position, which base.Reset may
            // have changed.
            SolidPart.TransformedBoundingRectangle = SolidPart.CalculateTransformedBoundingRectangle(Position);
            SolidPart.UpdateNode();
            this.UpdateNode();

            Animation = "Idle";
        }
    }
}
