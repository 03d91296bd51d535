/*
 * A flame that sits beside a flamethrower block on one of four sides and switches on and off on a
 * timer. The constructor picks the sprite, shifts the bounding rectangle one block width or height
 * toward the flame side, and records ParticlePos on that edge of a 32-pixel cell. UpdateLogic
 * counts Countdown down and flips Active each time it goes below zero. In the last second before
 * the flame turns back on it shows a warning animation.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Sprites;
using JumpnBounce.Statics;
using JumpnBounce.ParticleSystems;
using JumpnBounce.Objects.Pickups;
using JumpnBounce.Objects.Enemies;
using JumpnBounce;

using DeRail_2D;
using DeRail_2D.Components.Physics;
using DeRail_2D.Components.Objects;
using DeRail_2D.Components.GameStates;
using DeRail_2D.Components.Objects.Particles;
using DeRail_2D.Components.Sound;
using DeRail_2D.Lib.XACT3;
#endregion

namespace PanicAttack.Objects.Enemies
{
    public class FlamethrowerFlame : Enemy
    {
        #region Variables
        public float Countdown;
        int Direction = -1;
        bool WarningRunning;
        public DeRailObject SolidPart;
        public Vector2 ParticlePos = Vector2.Zero;
        #endregion

        #region Enums
        public enum FlamespriteID
        {
            FLAME_UP = 515,
            FLAME_DOWN = 516,
            FLAME_LEFT = 517,
            FLAME_RIGHT = 518
        }
        #endregion

        #region Constructors
        public FlamethrowerFlame(Vector2 position,Rectangle bounds, float direction)
            : base(position, null, "Idle")
        {
            // The float is truncated, so 2.7 becomes 2 (left). Values 0 to 3 select up, down, left
            // or right. Any other value leaves the sprite null from the base call, the bounds
            // unshifted and ParticlePos at zero.
            Direction = (int)direction;
            if (Direction == 0)
            {
                Sprite = DeRailGame.Instance.SpriteManager.GetSprite((int)FlamethrowerFlame.FlamespriteID.FLAME_UP);
                // For example, bounds (0, 64, 32, 32) becomes (0, 32, 32, 32), one block higher.
                bounds.Y -= bounds.Height;//be at bot of block
                // 32 / 2 is integer division and gives 16, so the point is the middle of the
                // cell's top edge. It is taken from Position, not from the shifted bounds.
                ParticlePos = Position+new Vector2(32 / 2, 0);
            }
            else if (Direction == 1)
            {
                Sprite = DeRailGame.Instance.SpriteManager.GetSprite((int)FlamethrowerFlame.FlamespriteID.FLAME_DOWN);
                bounds.Y += bounds.Height;//be at top of block
                ParticlePos = Position + new Vector2(32 / 2, 32);
            }
            else if (Direction == 2)
            {
                Sprite = DeRailGame.Instance.SpriteManager.GetSprite((int)FlamethrowerFlame.FlamespriteID.FLAME_LEFT);
                bounds.X-=bounds.Width;//be at left of block
                ParticlePos = Position + new Vector2(0, 32/2);
            }
            else if (Direction == 3)
            {
                Sprite = DeRailGame.Instance.SpriteManager.GetSprite((int)FlamethrowerFlame.FlamespriteID.FLAME_RIGHT);
                bounds.X += bounds.Width; //be at right of block
                ParticlePos = Position + new Vector2(32, 32/2);
            }

            BoundingRectangle = bounds;
            TransformedBoundingRectangle = CalculateTransformedBoundingRectangle(Position);
        }
        #endregion

        #region Methods
        public override void Register(ObjectManager objectmanager)
        {
            GameState.Current.GetDrawManager("BasicDrawManager").Subscribe(this);
            GameState.Current.GetUpdateManager("BasicUpdateManager").Subscribe(this);
            
            base.Register(objectmanager);
        }
        public override void UpdateLogic(GameTime gameTime)
        {
            float deltaT = (float)gameTime.ElapsedGameTime.TotalSeconds;

            Countdown -= deltaT;
            // Countdown restarts at the full phase time and the overshoot is dropped, so each
            // phase runs up to one frame long. For example, with an active time of 2 and an
            // inactive time of 3, the flame is on for 2 s and off for 3 s, with the warning in the
            // last 1 s of the off phase.
            if (Countdown < 0)
            {
                Active = !Active;
                if (Active)
                {
                    Countdown = GlobalSettings.Instance.FlamethrowerActiveTime;
                    Animation = "Idle";
                    WarningRunning = false;
                }
                else
                {
                    Countdown = GlobalSettings.Instance.FlamethrowerInactiveTime;
                    Animation = "";
                }
            }
            // This is set on every frame of the last second of the off phase, and turning Active
            // on replaces it with Idle.
            if (!Active && Countdown < 1)
            {
                Animation = "Warning";
            }
        }
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }

        public override void Reset()
        {
            base.Reset();
            // A zero countdown goes negative on the next UpdateLogic, which toggles Active at once
            // and starts a fresh phase.
            Countdown = 0;
        }
        #endregion
    }
}
