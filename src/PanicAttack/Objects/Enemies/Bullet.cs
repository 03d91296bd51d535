/*
 * Holds a one-shot projectile that waits dormant, with no physics or collision types and not
 * drawn, until the camera reaches it, then flies in a straight line. Directions 0, 2 and 3 fire
 * the first time the bullet comes within 200 px of the view. Direction 1 fires instead when the
 * bullet leaves that region after having been inside. A fired bullet moves without the enemy
 * collision check and goes dormant once it is 800 px outside the view. Used stops it from firing
 * again until Reset.
 */
using System;
using System.Linq;
using Sprites;
using DeRail_2D.Components.GameStates;
using DeRail_2D.Components.Objects;
using DeRail_2D.Components.Physics;
using Microsoft.Xna.Framework;
using JumpnBounce.Statics;

namespace PanicAttack.Objects.Enemies
{
    public class Bullet : JumpnBounce.Objects.Enemies.Enemy, Interfaces.IAmSolid
    {
        public int BulletDirection;
        public bool Used;
        public bool BeenInViewport;

        public Bullet(Vector2 position, 
            Sprite sprite, Rectangle bounds, int direction)
            : base(position, sprite, "Idle")
        {
            BoundingRectangle = bounds;
            BulletDirection = direction;
            // Direction codes: 0 moves left at FrontBulletSpeed, 1 right at BackBulletSpeed, and 2
            // up and 3 down at VerticalBulletSpeed along negative and positive Y; any other value
            // is treated as 0.
            switch (BulletDirection)
            {
                case 0://F
                    Velocity = 
                        new Vector2(-GlobalSettings.Instance.FrontBulletSpeed, 0);
                    break;
                case 1://B
                    Velocity =
                        new Vector2(GlobalSettings.Instance.BackBulletSpeed, 0);
                    break;
                case 2://U
                    Velocity =
                        new Vector2(0, 
                            -GlobalSettings.Instance.VerticalBulletSpeed);
                    break;
                case 3://D
                    Velocity =
                        new Vector2(0, 
                            GlobalSettings.Instance.VerticalBulletSpeed);
                    break;
                default://F
                    Velocity =
                        new Vector2(-GlobalSettings.Instance.FrontBulletSpeed, 0);
                    break;
            }
            // Set after the base constructor, which left Active true; the types Enemy added are
            // cleared so the waiting bullet is inert.
            Active = false;
            physicsTypes.Clear();
            collisionTypes.Clear();
        }

        public override void Register(ObjectManager objectmanager)
        {
            GameState.Current.GetDrawManager(
                "BasicDrawManager").Subscribe(this);
            base.Register(objectmanager);
        }

        public override void UpdateLogic(GameTime gameTime)
        {
            if (Active)
            {
                // Moves directly instead of calling Enemy.UpdateLogic, so nothing stops it; at
                // speed 300 and 1/60 s it travels 5 px a frame.
                Position += Velocity * (float)gameTime.
                    ElapsedGameTime.TotalSeconds;

                // Built like the firing region but 800 px wider on each side, so a bullet keeps
                // flying well after it leaves the 200 px region.
                Rectangle rect = ViewPort.View;
                rect.X += (int)ViewPort.Position.X - 800;
                rect.Y += (int)ViewPort.Position.Y - 800;
                rect.Width += 1600;
                rect.Height += 1600;

                if (rect.Contains(
                (int)Position.X, (int)Position.Y))
                {
                    UpdateNode();
                }
                else
                {
                    Active = false;
                    physicsTypes.Clear();
                    collisionTypes.Clear();
                }
            }
            else if (!Used)
            {
                Rectangle rect = ViewPort.View;
                rect.X += (int)ViewPort.Position.X - 200;
                rect.Y += (int)ViewPort.Position.Y - 200;
                rect.Width += 400;
                rect.Height += 400;

                // BeenInViewport records whether the bullet was inside on the previous check, so
                // each branch acts only on the step into or out of the region.
                if (!BeenInViewport &&
                    rect.Contains((int)Position.X, (int)Position.Y))
                {
                    BeenInViewport = true;
                    if (BulletDirection != 1)
                    {
                        Active = true;
                        Used = true;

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
                }
                else if (BeenInViewport &&
                    !rect.Contains((int)Position.X, (int)Position.Y))
                {
                    BeenInViewport = false;
                    // Direction 1 ignores entering the region and fires on leaving it; the other
                    // directions ignore leaving.
                    if (BulletDirection == 1)
                    {
                        Active = true;
                        Used = true;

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
                }
            }
        }

        public override void Reset()
        {
            base.Reset();
            Active = false;
            Used = false;
            BeenInViewport = false;
            // Horizontal bullets have their vertical speed zeroed, and every bullet returns to the
            // dormant state.
            if (BulletDirection == 0 || BulletDirection == 1)
            {
                Velocity.Y = 0;
            }
            physicsTypes.Clear();
            collisionTypes.Clear();
        }

        public override void Draw(GameTime gameTime)
        {
            if (Active)
            {
                base.Draw(gameTime);
            }
        }
    }
}
