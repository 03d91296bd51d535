/*
 * Patrols left and right at GlobalSettings.Enemy1Speed and reverses whenever it touches an enabled
 * turn marker of the general or horizontal kind. It emits an enemy particle about every tenth of a
 * second. It swaps Enemy's floating physics for platform physics and adds a sprite draw
 * subscription to the inherited registration. It is itself an IMakeHorizontalEnemyTurn, so two
 * horizontal enemies reverse each other.
 */
using System;
using Sprites;
using DeRail_2D.Components.Objects;
using DeRail_2D.Components.Physics;
using DeRail_2D.Components.GameStates;
using Microsoft.Xna.Framework;
using JumpnBounce.Statics;
using JumpnBounce.Interfaces;
using JumpnBounce.ParticleSystems;

namespace JumpnBounce.Objects.Enemies
{
    public class HorizontalEnemy : Enemy, IMakeHorizontalEnemyTurn
    {
        private bool DirectionRight = true;

        public bool Enabled
        {
            get;
            set;
        }

        private float particlespawn = 0.1f;

        /// <summary>
        /// Horizontally moving enemy created at the given position
        /// </summary>
        /// <param name="position">Position initial</param>
        public HorizontalEnemy(Vector2 position, 
            Sprite sprite, String animation)
            : base(position, sprite, animation)
        {
            Enabled = true;
            // Cleared first so that PT_PLATFORM replaces, rather than joins, the PT_FLOATING added
            // by Enemy.
            physicsTypes.Clear();
            physicsTypes.Add(
                PhysicsTypes.PT_PLATFORM);
            // The first instance narrows the inherited box to 16 by 8 (Y from -4 to 4) and stores
            // it; later instances copy the stored box.
            if (GlobalSettings.Instance.HorizontalBounds.Width < 0)
            {
                BoundingRectangle.Y = -4;
                BoundingRectangle.Height = 8;
                GlobalSettings.Instance.HorizontalBounds = BoundingRectangle;
            }
            else
            {
                BoundingRectangle = 
                    GlobalSettings.Instance.HorizontalBounds;
            }
            TransformedBoundingRectangle =
                this.CalculateTransformedBoundingRectangle(Position);


        }

        public override void UpdateLogic(GameTime gameTime)
        {
            // Velocity.X is rewritten every frame from the flag, so only the flip in OnCollide
            // lasts; any horizontal change made by the collision check is replaced on the next
            // frame.
            if (DirectionRight)
            {
                Velocity.X = GlobalSettings.Instance.Enemy1Speed;
            }
            else
            {
                Velocity.X = -GlobalSettings.Instance.Enemy1Speed;
            }

            // The timer starts at 0.1, so the first update spawns a particle at once; after that
            // it must exceed 0.1 s again.
            particlespawn += (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (particlespawn > 0.1f)
            {
                EnemyPS.GetSystem().Spawn(Position);
                particlespawn = 0;
            }

            base.UpdateLogic(gameTime);
        }

        public override void OnCollide(DeRailObject obj, Vector2 me_v1,
            Vector2 me_v2, Vector2 other_v1, Vector2 other_v2)
        {
            if (obj == this)
            {
                return;
            }

            if ((obj is IMakeEnemyTurn && 
                    ((IMakeEnemyTurn)obj).Enabled) ||
                (obj is IMakeHorizontalEnemyTurn &&
                    ((IMakeHorizontalEnemyTurn)obj).Enabled))
            {
                DirectionRight = !DirectionRight;
            }
            base.OnCollide(obj, me_v1, me_v2, other_v1, other_v2);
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

        /// <summary>
        /// Widens Enemy.Collide so that enabled IMakeHorizontalEnemyTurn objects are also made
        /// solid for this enemy.
        /// </summary>
        protected override bool ShouldTurn(object obj)
        {
            return base.ShouldTurn(obj) ||
                (obj is IMakeHorizontalEnemyTurn &&
                    ((IMakeHorizontalEnemyTurn)obj).Enabled);
        }

        public override void Reset()
        {
            base.Reset();
            Enabled = true;
            DirectionRight = true;
        }
    }
}
