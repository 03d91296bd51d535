/*
 * Moves up and down at GlobalSettings.Enemy2Speed, along positive Y while DirectionDown is set,
 * and reverses on touching an enabled IMakeEnemyTurn or IMakeVerticalEnemyTurn. Like the
 * horizontal enemy, it uses platform physics and adds a sprite draw subscription. It marks itself
 * as a vertical turn marker, so vertical enemies reverse each other. Its box is shared through
 * GlobalSettings.VerticalBounds.
 */
using System;
using Sprites;
using DeRail_2D.Components.Objects;
using DeRail_2D.Components.Physics;
using Microsoft.Xna.Framework;
using JumpnBounce.Statics;
using JumpnBounce.Interfaces;
using DeRail_2D.Components.GameStates;

namespace JumpnBounce.Objects.Enemies
{
    public class VerticalEnemy : Enemy, IMakeVerticalEnemyTurn
    {
        private bool DirectionDown = true;
        private float particlespawn = 0.1f;

        public bool Enabled
        {
            get;
            set;
        }


        /// <summary>
        /// Vertically moving enemy created at the given position
        /// </summary>
        /// <param name="position">Position initial</param>
        public VerticalEnemy(Vector2 position, 
            Sprite sprite, string animation)
            : base(position, sprite, animation)
        {
            // Unlike the horizontal enemy, the first instance stores the inherited 16 by 16 box
            // unchanged; a negative stored width means nothing has been stored yet.
            if (GlobalSettings.Instance.VerticalBounds.Width < 0)
            {
                GlobalSettings.Instance.VerticalBounds = BoundingRectangle;
            }
            else
            {
                BoundingRectangle =
                    GlobalSettings.Instance.VerticalBounds;
            }
            TransformedBoundingRectangle =
                this.CalculateTransformedBoundingRectangle(Position);
            Enabled = true;

            // Replaces the PT_FLOATING added by Enemy with PT_PLATFORM.
            physicsTypes.Clear();
            physicsTypes.Add(
                PhysicsTypes.PT_PLATFORM);
        }

        public override void UpdateLogic(GameTime gameTime)
        {
            // Set every frame, so the direction flag alone decides the sign of the vertical speed.
            if (DirectionDown)
            {
                Velocity.Y = GlobalSettings.Instance.Enemy2Speed;
            }
            else
            {
                Velocity.Y = -GlobalSettings.Instance.Enemy2Speed;
            }

            particlespawn += (float)gameTime.ElapsedGameTime.TotalSeconds;

            base.UpdateLogic(gameTime);
        }

        /// <summary>
        /// Registers the object with the correct ObjectManager and 
        /// DrawManager/UpdateManger
        /// </summary>
        /// <param name="objectmanager">ObjectManager to register with</param>
        public override void Register(ObjectManager objectmanager)
        {
            base.Register(objectmanager);

            GameState.Current.GetDrawManager(
                "SpriteDrawManager").Subscribe(this);
        }

        protected override bool ShouldTurn(object obj)
        {
            return  base.ShouldTurn(obj) ||
                (obj is IMakeVerticalEnemyTurn &&
                    ((IMakeVerticalEnemyTurn)obj).Enabled);
        }

        public override void OnCollide(DeRailObject obj, Vector2 me_v1,
            Vector2 me_v2, Vector2 other_v1, Vector2 other_v2)
        {
            if (obj == this)
            {
                return;
            }
            // A horizontal enemy is made solid by Enemy.Collide but is neither kind of marker
            // here, so it stops this enemy without reversing it.
            if ((obj is IMakeEnemyTurn && 
                    ((IMakeEnemyTurn)obj).Enabled) ||
                (obj is IMakeVerticalEnemyTurn &&
                    ((IMakeVerticalEnemyTurn)obj).Enabled))
            {
                DirectionDown = !DirectionDown;
            }
            base.OnCollide(obj, me_v1, me_v2, other_v1, other_v2);
        }

        public override void Reset()
        {
            base.Reset();
            Enabled = true;
            DirectionDown = true;
            particlespawn = 0.1f;
        }
    }
}
